using Evrelin.Scale.Network.Common.Enums;

namespace Evrelin.Scale.Network.Common.Records;

/// <summary>
/// Framework agnostic representation of a wifi network
/// </summary>
/// <param name="BSSID">Basic Service Set Identifier - Unique identifier for the network</param>
/// <param name="Frequency">Wifi frequency</param>
/// <param name="SignalLevel">Signal level from -dbm to dbm</param>
/// <param name="WifiFlags">Flags describing the network's configuration</param>
/// <param name="SSID">Service Set Identifier - The network's visible name</param>
public sealed record WifiNetwork(
    string? BSSID,
    int Frequency,
    int SignalLevel,
    WifiFlags WifiFlags,
    string? SSID
);
