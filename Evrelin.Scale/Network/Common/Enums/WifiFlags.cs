namespace Evrelin.Scale.Network.Common.Enums;

/// <summary>
/// Supported flags that maybe present on a wifi network's output
/// </summary>
[Flags]
public enum WifiFlags
{
#pragma warning disable CS1591
    NONE = 0,
    
    /// <summary>
    /// Each flag is one bit so they combine: WPA2, PSK and CCMP give 4 | 16 | 32 = 52.
    /// </summary>
    SECURITY_WEP = 1 << 0,
    SECURITY_WPA = 1 << 1,
    SECURITY_WPA2 = 1 << 2,
    SECURITY_WPA3 = 1 << 3,
    
    AUTHENTICATION_PSK = 1 << 4,

    ENCRYPTION_CCMP = 1 << 5,
    ENCRYPTION_TKIP = 1 << 6,

    SERVICESET_BASIC = 1 << 7,
    SERVICESET_EXTENDED = 1 << 8,
    
    WIFI_DIRECT = 1 << 9,
    PROTECTED_SETUP = 1 << 10
    
#pragma warning restore CS1591
}
