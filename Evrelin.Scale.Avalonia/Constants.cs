using System.Collections.Generic;
using System.Drawing;
using Evrelin.Scale.Avalonia.Enums;

namespace Evrelin.Scale.Avalonia;

public static class Constants
{
    public const int VersionFields = 3;

    public static string ShortLinkWebMonitorUrl(string serialNumber)
    {
        return $"https://r.weighstation.example/d/{serialNumber.ToLowerInvariant()}";
    }

    public static string ShortLinkNfcUrl(string serialNumber)
    {
        return $"https://nfc.weighstation.example/d/{serialNumber.ToLowerInvariant()}";
    }

    /// <summary>
    /// The Sentry DSN from the settings (appsettings.json, appsettings.Overrides.json); empty turns Sentry off.
    /// Read before anything else, so a missing or broken settings file leaves Sentry off and the error window shows it.
    /// </summary>
    public static string SentryDsn
    {
        get
        {
            try
            {
                return AppConfigurationBuilder.GetInitialConfiguration()[nameof(SentryDsn)] ?? string.Empty;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }
    }

    public const string ProductionApiUrl = "https://api.weighstation.example";

    public const int DimensionerRawReadingsDecimalSpaces = 1;

    public static DisplaySize DetectedDisplaySize { get; set; }

    public static DisplaySize ViewDisplaySize => DetectedDisplaySize;

    public static string LogReadingFeatureSignalR = "Cloud";
    public static string LogReadingFeatureButton = "On-Screen Button";
    
    public static readonly Size TenInchDisplaySize = new(1024, 600);
    public static readonly Size ThreePointFiveInchDisplaySize = new(480, 320);
    
    public static readonly IDictionary<DisplaySize, Size> ResolutionPerDisplaySize
        = new Dictionary<DisplaySize, Size>
        {
            [DisplaySize.Ten] = TenInchDisplaySize,
            [DisplaySize.ThreePointFive] = ThreePointFiveInchDisplaySize
        };
}
