/*
 * Runs the shared console calibration flow against a mock calibration service instead of hardware.
 * The only settings wired up are the container section's, wrapped as user-writable options tied to
 * appsettings.HardwareCalibration.json under the resolved content root, with null as the final
 * argument. The file provider is disposed when RunAsync returns, which is after the awaited
 * calibration has finished.
 */
using Microsoft.Extensions.FileProviders;

using Evrelin.Scale.Contracts;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.Services;
using Evrelin.Scale.Services.Contracts;
using Evrelin.Scale.Services.Implementation;
using Evrelin.Scale.TestApp.Helpers;

namespace Evrelin.Scale.TestApp.Calibrations;

public static class MockDeviceCalibration
{
    public static async Task RunAsync(IMachineIdProvider machineIdProvider,
        IDeviceModelProvider deviceModelProvider,
        IHardwareKeyDevice hardwareKeyDevice)
    {
        string pathToProject = AppConfigurationBuilder.ResolvePathToContentRoot();

        using var contentRootFileProvider = new PhysicalFileProvider(pathToProject);
        var configuration = AppConfigurationBuilder.BuildConfiguration();

        var containerOptionsConfigurationSection = configuration.GetSection(ContainerOptions.SectionName);
        var containerOptions = containerOptionsConfigurationSection.GetOptional<ContainerOptions>();

        var containerOptionsSource = OptionsHelper.UserWritableOptions(
            contentRootFileProvider,
            configuration,
            containerOptionsConfigurationSection,
            containerOptions,
            "appsettings.HardwareCalibration.json",
            null
        );

        IDeviceCalibrationService calibrationService = new MockDeviceCalibrationService(
            containerOptionsSource
        );

        await Calibration.RunAsync(machineIdProvider, deviceModelProvider, hardwareKeyDevice, calibrationService);
    }
}
