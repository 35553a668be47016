using System.Text.RegularExpressions;
using Evrelin.Scale.Network.Common.Enums;
using Evrelin.Scale.Network.Common.Records;

namespace Evrelin.Scale.Wifi.Common.Extensions;

/// <summary>
/// Extension methods of <see cref="WifiNetwork"/>
/// </summary>
public static class WifiNetworkExtensions
{
    /// <summary>
    /// Takes in an integer value (Signal strength) and returns an enum describing its strength
    /// </summary>
    /// <param name="strength">The signal strength</param>
    /// <returns>A SignalStrength enum representing the signal strength</returns>
    public static SignalStrength ToEnum(this int strength) =>
        strength switch
        {
            > -60 => SignalStrength.Strong,
            > -70 and <= -60 => SignalStrength.Good,
            > -90 and <= -70 => SignalStrength.Weak,
            _ => SignalStrength.Unknown
        };

    /// <summary>
    /// Checks whether the network is secured via password
    /// </summary>
    /// <param name="source">The network</param>
    /// <returns>True if is password protected. False if otherwise</returns>
    public static bool IsSecured(this WifiNetwork source)
    {
        WifiFlags capabilityFlags = source.WifiFlags;
        return capabilityFlags.HasFlag(WifiFlags.SECURITY_WEP) ||
               capabilityFlags.HasFlag(WifiFlags.SECURITY_WPA) ||
               capabilityFlags.HasFlag(WifiFlags.SECURITY_WPA2) ||
               capabilityFlags.HasFlag(WifiFlags.SECURITY_WPA3);
    }

    /// <summary>
    /// Transforms the wifi network's string output into a wifi network record
    /// </summary>
    /// <param name="networkString">The wifi string</param>
    /// <returns>A wifi network record</returns>
    public static WifiNetwork? ToRecord(this string networkString)
    {
        var regex =
            new Regex(
                @"^(?<BSSID>(?:[0-9A-Fa-f]{1,2}[\:]){5}(?:[0-9A-Fa-f]{1,2}))\s+(?<Frequency>[\d]+)\s+(?<SignalLevel>-?[0-9]\d*(\.\d+)?)\s+(?<Flags>[^\s]+)\s*(?<SSID>.*)");
        Match match = regex.Match(networkString);
        if (!match.Success) return null;

        Group bssidGroup = match.Groups["BSSID"];
        Group frequencyGroup = match.Groups["Frequency"];
        Group signalLevelGroup = match.Groups["SignalLevel"];
        Group flagsGroup = match.Groups["Flags"];
        Group ssidGroup = match.Groups["SSID"];

        var bssid = bssidGroup.Value;
        if (!int.TryParse(frequencyGroup.Value, out int frequency)) return null;
        if (!int.TryParse(signalLevelGroup.Value, out int signalLevel)) return null;
        var parsedFlags = ParseFlags(flagsGroup.Value.Trim());
        if (parsedFlags is null) return null;
        WifiFlags flags = parsedFlags.Aggregate((x, y) => x | y);
        var ssid = ssidGroup.Value.Trim();
        return new WifiNetwork(bssid, frequency, signalLevel, flags, ssid);
    }

    /// <summary>
    /// Converts a flag string into its equivalent <see cref="WifiFlags"/> enum value
    /// </summary>
    /// <param name="source">The flag string</param>
    /// <returns>The equivalent WifiFlags enum</returns>
    private static WifiFlags ParseFlag(this string source) =>
        source switch
        {
            "WEP" => WifiFlags.SECURITY_WEP,
            "WPA" => WifiFlags.SECURITY_WPA,
            "WPA2" => WifiFlags.SECURITY_WPA2,
            "WPA3" => WifiFlags.SECURITY_WPA3,
            "PSK" => WifiFlags.AUTHENTICATION_PSK,
            "CCMP" => WifiFlags.ENCRYPTION_CCMP,
            "TKIP" => WifiFlags.ENCRYPTION_TKIP,
            "BSS" => WifiFlags.SERVICESET_BASIC,
            "ESS" => WifiFlags.SERVICESET_EXTENDED,
            "P2P" => WifiFlags.WIFI_DIRECT,
            "WPS" => WifiFlags.PROTECTED_SETUP,
            _ => WifiFlags.NONE
        };

    /// <summary>
    /// Takes wifi network string parts and converts them into a <see cref="WifiFlags"/> enum
    /// </summary>
    /// <param name="flagsString">The flags string</param>
    /// <returns>The equivalent WifiFlags enum</returns>
    private static IEnumerable<WifiFlags>? ParseFlags(string flagsString)
    {
        var regex = new Regex(@"\[([\w\d]+)?(?:[\-])?([\w\d]+)?(?:[\-])?([\w\d]+)?(?:[\+])?([\w\d]*)\]");
        MatchCollection captureGroupsCollection = regex.Matches(flagsString);
        if (captureGroupsCollection.Count == 0) return null;
        return
            captureGroupsCollection
                .SelectMany(match => match.Groups.Values.Skip(1))
                .Select(group => group.Value)
                .Select(ParseFlag)
                .Distinct()
                .ToList();
    }
}
