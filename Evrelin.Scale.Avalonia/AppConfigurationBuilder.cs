/*
 * Builds the app's layered configuration from JSON settings files under a content root. A small
 * initial configuration, holding only the default and override files, is built first so that a
 * hardware key can be read from it. That key, together with a key from the file provider (falling
 * back to the software provider when the file provider yields null), selects the hardware-specific
 * layer of the full configuration.
 */
using Microsoft.Extensions.Configuration;
using Evrelin.Scale.Common.Configuration;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Options.Extensions;
using Evrelin.Scale.Services.Providers;

namespace Evrelin.Scale.Avalonia;

public static class AppConfigurationBuilder
{
    private static readonly IAppContentRootProvider AppContentRootProvider = new AppContentRootProvider();

    public static string ResolvePathToContentRoot()
        => AppContentRootProvider.ResolvePathToContentRoot();

    public static IConfiguration BuildConfiguration()
        => BuildConfiguration(ResolvePathToContentRoot());

    public static IConfiguration BuildConfiguration(string rootDirectory)
    {
        HardwareKey initialHardwareKey = PoorMansDependencyInjection.ReadHardwareKey(GetInitialConfiguration(rootDirectory));
        HardwareKey resolvedHardwareKey = FileKeyProvider.TryResolveKey() ?? SoftwareKeyProvider.ResolveKey();

        // Later sources win on duplicate keys, so the overrides file, added last, takes precedence
        // over every earlier layer, including the user and calibration settings.
        return new ConfigurationBuilder()
            .SetBasePath(rootDirectory)
            .AddDefaultAppSettingsJsonFile()
            .AddOsBasedAppSettingsJsonFile()
            .AddHardwareKeySpecificAppSettingsJsonFile(initialHardwareKey, resolvedHardwareKey)
            .AddSupportedExternalScalesAppSettingsJsonFile()
            .AddDimensionalFactorsAppSettingsJsonFile()
            .AddDimensionalFactorsOverridesAppSettingsJsonFile()
            .AddUserAppSettingsJsonFile()
            .AddHardwareCalibrationAppSettingsJsonFile()
            .AddOverridesAppSettingsJsonFile()
            .Build();
    }

    public static IConfigurationRoot GetInitialConfiguration()
        => GetInitialConfiguration(ResolvePathToContentRoot());

    public static IConfigurationRoot GetInitialConfiguration(string rootDirectory)
    {
        return new ConfigurationBuilder()
            .SetBasePath(rootDirectory)
            .AddDefaultAppSettingsJsonFile()
            .AddOverridesAppSettingsJsonFile()
            .Build();
    }
}
