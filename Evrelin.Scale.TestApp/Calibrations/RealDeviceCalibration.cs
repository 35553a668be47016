/*
 * Gathers everything the hardware calibration service needs, then hands off to the shared console
 * calibration flow. Dimensioner options arrive as parameters. Container, scale, infrared detector
 * and supported HID scale settings are read from the built configuration. Settings the service
 * only consumes get read-only wrappers. Container and the four scale variants get user-writable
 * sources, all tied to appsettings.HardwareCalibration.json under the content root.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.FileProviders;

using Evrelin.Scale.Contracts;
using Evrelin.Scale.External.Core.Models;
using Evrelin.Scale.Options;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Options.Models;
using Evrelin.Scale.RaspberryPi.Options;
using Evrelin.Scale.Services;
using Evrelin.Scale.Services.Contracts;
using Evrelin.Scale.Services.Implementation;
using Evrelin.Scale.TestApp.Helpers;

namespace Evrelin.Scale.TestApp.Calibrations;

public static class RealDeviceCalibration
{
    public static async Task RunAsync(IMachineIdProvider machineIdProvider,
        IDeviceModelProvider deviceModelProvider,
        IHardwareKeyDevice hardwareKeyDevice,
        LaserDimensionerV1Options laserDimensionerOptions,
        DewaltDimensionerV1Options dewaltDimensionerOptions,
        JrtDimensionerV1Options jrtDimensionerOptions)
    {
        string pathToProject = AppConfigurationBuilder.ResolvePathToContentRoot();

        // The provider lives until RunAsync returns, after the awaited calibration, so the
        // writable sources built on it stay usable for the whole run.
        using var contentRootFileProvider = new PhysicalFileProvider(pathToProject);
        var configuration = AppConfigurationBuilder.BuildConfiguration();

        var containerOptionsConfigurationSection = configuration.GetSection(ContainerOptions.SectionName);
        var containerOptions = containerOptionsConfigurationSection.GetOptional<ContainerOptions>();

        var kernScaleOptionsConfigurationSection = configuration.GetSection(KernScaleV1Options.SectionName);
        var kernScaleOptions = kernScaleOptionsConfigurationSection.GetOptional<KernScaleV1Options>();

        var adsScaleOptionsConfigurationSection = configuration.GetSection(AdsScaleV2Options.SectionName);
        var adsScaleOptions = adsScaleOptionsConfigurationSection.GetOptional<AdsScaleV2Options>();

        var usbScaleOptionsConfigurationSection = configuration.GetSection(UsbScaleV2Options.SectionName);
        var usbScaleOptions = usbScaleOptionsConfigurationSection.GetOptional<UsbScaleV2Options>();

        var uartScaleOptionsConfigurationSection = configuration.GetSection(UartScaleV2Options.SectionName);
        var uartScaleOptions = uartScaleOptionsConfigurationSection.GetOptional<UartScaleV2Options>();

        var supportedHidScalesConfigurationSection = configuration.GetSection(SupportedHidScalesOptions.SectionName);
        // Unlike every other section here, the HID scale list is read with GetRequired rather than
        // GetOptional.
        var supportedHidScalesOptions = supportedHidScalesConfigurationSection.GetRequired<SupportedHidScalesOptions>();

        // Throttling is not read from configuration but built from the constant interval; the int
        // cast drops any fractional part, so 250.7 ms would become 250.
        var throttlingOptions = new ThrottlingOptions
        {
            UsbEvents = (int)Constants.UsbEventsThrottlingTime.TotalMilliseconds
        };

        var infraredPackageDetectorOptionsConfigurationSection = configuration.GetSection(InfraredPackageDetectorV1Options.SectionName);
        var infraredPackageDetectorOptions = infraredPackageDetectorOptionsConfigurationSection.GetOptional<InfraredPackageDetectorV1Options>();

        var readOnlyLaserDimensionerOptions = OptionsHelper.ReadOnlyOptions(laserDimensionerOptions);
        var readOnlyDewaltDimensionerOptions = OptionsHelper.ReadOnlyOptions(dewaltDimensionerOptions);
        var readOnlyJrtDimensionerOptions = OptionsHelper.ReadOnlyOptions(jrtDimensionerOptions);
        var readOnlyInfraredPackageDetectorOptions = OptionsHelper.ReadOnlyOptions(infraredPackageDetectorOptions);
        var readOnlySupportedHidScaleOptions = OptionsHelper.ReadOnlyOptions(supportedHidScalesOptions);
        var readOnlyThrottlingOptions = OptionsHelper.ReadOnlyOptions(throttlingOptions);

        // Container options pass null as the last argument, while each scale source below passes a
        // selector projecting its options to an anonymous object holding only RawBaseWeight.
        var containerOptionsSource = OptionsHelper.UserWritableOptions(
            contentRootFileProvider,
            configuration,
            containerOptionsConfigurationSection,
            containerOptions,
            "appsettings.HardwareCalibration.json",
            null
        );

        var kernScaleOptionsSource = OptionsHelper.UserWritableOptions(
            contentRootFileProvider,
            configuration,
            kernScaleOptionsConfigurationSection,
            kernScaleOptions,
            "appsettings.HardwareCalibration.json",
            options => new { options.RawBaseWeight }
        );

        var adsScaleOptionsSource = OptionsHelper.UserWritableOptions(
            contentRootFileProvider,
            configuration,
            adsScaleOptionsConfigurationSection,
            adsScaleOptions,
            "appsettings.HardwareCalibration.json",
            options => new { options.RawBaseWeight }
        );

        var usbScaleOptionsSource = OptionsHelper.UserWritableOptions(
            contentRootFileProvider,
            configuration,
            usbScaleOptionsConfigurationSection,
            usbScaleOptions,
            "appsettings.HardwareCalibration.json",
            options => new { options.RawBaseWeight }
        );

        var uartScaleOptionsSource = OptionsHelper.UserWritableOptions(
            contentRootFileProvider,
            configuration,
            uartScaleOptionsConfigurationSection,
            uartScaleOptions,
            "appsettings.HardwareCalibration.json",
            options => new { options.RawBaseWeight }
        );

        // The service gets all four scale sources whatever weight sensor kind is installed; this
        // method makes no choice among them by hardware key.
        IDeviceCalibrationService calibrationService = new RealDeviceCalibrationService(
            hardwareKeyDevice,
            readOnlyLaserDimensionerOptions,
            readOnlyDewaltDimensionerOptions,
            readOnlyJrtDimensionerOptions,
            readOnlyInfraredPackageDetectorOptions,
            readOnlySupportedHidScaleOptions,
            readOnlyThrottlingOptions,
            containerOptionsSource,
            kernScaleOptionsSource,
            adsScaleOptionsSource,
            usbScaleOptionsSource,
            uartScaleOptionsSource
        );

        // The same hardwareKeyDevice goes to the service and to the console flow, so the key shown
        // on screen is read from the device the service was built with.
        await Calibration.RunAsync(machineIdProvider, deviceModelProvider, hardwareKeyDevice, calibrationService);
    }
}
