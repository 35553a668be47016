using Microsoft.Extensions.Configuration;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using System.Runtime.InteropServices;

namespace Evrelin.Scale.Options.Extensions;

public static class IConfigurationBuilderExtensions
{
    public static IConfigurationBuilder AddDefaultAppSettingsJsonFile(this IConfigurationBuilder builder)
    {
        if (!builder.JsonFileExists(Constants.DefaultAppSettingsFileName))
        {
            throw new ApplicationException($"Could not find the root settings file '{Constants.DefaultAppSettingsFileName}'!");
        }

        return builder.AddRequiredJsonFile(Constants.DefaultAppSettingsFileName);
    }

    public static IConfigurationBuilder AddHardwareKeySpecificAppSettingsJsonFile(this IConfigurationBuilder builder, HardwareKey? hardwareKey, HardwareKey fallbackHardwareKey)
    {
        var resolvedHardwareKey = hardwareKey ?? fallbackHardwareKey;
        var deviceModelName = resolvedHardwareKey.ModelName();
        var hardwareKeySpecificAppSettingsJsonFile = Constants.ModelSpecificAppSettingsFileName(deviceModelName);

        if (!builder.JsonFileExists(hardwareKeySpecificAppSettingsJsonFile))
        {
            var message = hardwareKey is null
                ? $"Did not detect hardware key so instead used hard-coded fallback '{deviceModelName}' ({resolvedHardwareKey.ToHex()}) but could not find the matching settings file '{hardwareKeySpecificAppSettingsJsonFile}'!"
                : $"Detected hardware key '{deviceModelName}' ({resolvedHardwareKey.ToHex()}) but could not find the matching settings file '{hardwareKeySpecificAppSettingsJsonFile}'!"
                ;

            throw new ApplicationException(message);
        }

        return builder.AddRequiredJsonFile(hardwareKeySpecificAppSettingsJsonFile);
    }

    public static IConfigurationBuilder AddUserAppSettingsJsonFile(this IConfigurationBuilder builder)
    {
        return builder.AddOptionalJsonFile(Constants.UserAppSettingsFileName);
    }

    public static IConfigurationBuilder AddHardwareCalibrationAppSettingsJsonFile(this IConfigurationBuilder builder)
    {
        return builder.AddOptionalJsonFile(Constants.HardwareCalibrationAppSettingsFileName);
    }

    public static IConfigurationBuilder AddOverridesAppSettingsJsonFile(this IConfigurationBuilder builder)
    {
        return builder.AddOptionalJsonFile(Constants.OverridesAppSettingsFileName);
    }

    public static IConfigurationBuilder AddOsBasedAppSettingsJsonFile(this IConfigurationBuilder builder)
    {
        var osBasedAppSettingsJsonFile = RuntimeInformation.IsOSPlatform(OSPlatform.Linux)
            ? RuntimeInformation.ProcessArchitecture switch
            {
                Architecture.X86 => Constants.UpdaterLinux86,
                Architecture.X64 => Constants.UpdaterLinux64,
                Architecture.Arm => Constants.UpdaterLinuxArm,
                Architecture.Arm64 => Constants.UpdaterLinuxArm64,
                _ => throw new ApplicationException($"Unsupported Linux architecture: ${RuntimeInformation.ProcessArchitecture}")
            }
            : RuntimeInformation.IsOSPlatform(OSPlatform.Windows)
            ? Constants.UpdaterWin64
            : throw new NotSupportedException("Unsupported OS detected while trying to add OS-based appsettings.json file! Platform was " + RuntimeInformation.RuntimeIdentifier)
            ;

        return builder.AddRequiredJsonFile(osBasedAppSettingsJsonFile);
    }

    public static IConfigurationBuilder AddSupportedExternalScalesAppSettingsJsonFile(this IConfigurationBuilder builder)
    {
        return builder.AddRequiredJsonFile(Constants.SupportedScalesAppSettingsFileName);
    }

    public static IConfigurationBuilder AddDimensionalFactorsAppSettingsJsonFile(this IConfigurationBuilder builder)
    {
        return builder.AddRequiredJsonFile(Constants.DimensionalFactorsAppSettingsFileName);
    }

    public static IConfigurationBuilder AddDimensionalFactorsOverridesAppSettingsJsonFile(this IConfigurationBuilder builder)
    {
        return builder.AddOptionalJsonFile(Constants.DimensionalFactorsOverridesAppSettingsFileName);
    }

    public static IConfigurationBuilder AddRequiredJsonFile(this IConfigurationBuilder builder, string path)
    {
        return builder.AddJsonFile(path);
    }

    private static IConfigurationBuilder AddOptionalJsonFile(this IConfigurationBuilder builder, string path)
    {
        return builder.AddJsonFile(path, optional: true, reloadOnChange: true);
    }

    private static bool JsonFileExists(this IConfigurationBuilder builder, string path)
    {
        return builder.GetFileProvider().GetFileInfo(path).Exists;
    }
}
