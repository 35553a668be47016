namespace Evrelin.Scale.Options;

public static class Constants
{
    public const string ProductNameAppSettingKey = "ProductName";

    public const string DefaultAppSettingsFileName = "appsettings.json";
    public const string UserAppSettingsFileName = "appsettings.User.json";
    public const string HardwareCalibrationAppSettingsFileName = "appsettings.HardwareCalibration.json";
    public const string OverridesAppSettingsFileName = "appsettings.Overrides.json";
    public const string SupportedScalesAppSettingsFileName = "appsettings.SupportedScales.json";
    public const string DimensionalFactorsAppSettingsFileName = "appsettings.DimensionalFactors.json";
    public const string DimensionalFactorsOverridesAppSettingsFileName = "appsettings.DimensionalFactors.Overrides.json";

    public static string ModelSpecificAppSettingsFileName(string model) =>
        $"appsettings.Model.{model}.json";

    public const string UpdaterLinux86 = "appsettings.Platform.linux-x86.json";
    public const string UpdaterLinux64 = "appsettings.Platform.linux-x64.json";
    public const string UpdaterLinuxArm = "appsettings.Platform.linux-arm86.json";
    public const string UpdaterLinuxArm64 = "appsettings.Platform.linux-arm64.json";
    public const string UpdaterWin64 = "appsettings.Platform.win-x64.json";
}
