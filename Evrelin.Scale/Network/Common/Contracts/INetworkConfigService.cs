using Evrelin.Scale.Network.Common.Models;
using Evrelin.Scale.Network.Common.Records;

namespace Evrelin.Scale.Network.Common.Contracts;

/// <summary>
/// Represents the network configuration service
/// </summary>
public interface INetworkConfigService
{
    /// <summary>
    /// Provides a list of available wifi networks
    /// </summary>
    /// <returns>A list of wifi networks</returns>
    Task<IEnumerable<WifiNetwork>> GetAvailableWifiNetworksAsync();

    /// <summary>
    /// Fetches the currently connected wifi network
    /// </summary>
    /// <returns>The currently connected wifi network</returns>
    Task<WiredOrWirelessNetwork?> GetCurrentlyConnectedNetworkAsync();

    /// <summary>
    /// Connects to a wifi network
    /// </summary>
    /// <param name="network">The network to connect to</param>
    /// <param name="password">Optional. The password of the network if password-protected</param>
    Task<bool> ConnectToWifiNetworkAsync(WifiNetwork network, string? password = null);

    /// <summary>
    /// Gets a boolean value indicating whether the hardware has a wifi adapter
    /// </summary>
    /// <returns>True, if the device has a wifi adapter. False, if otherwise</returns>
    Task<bool> GetWifiAdapterAvailabilityAsync();
}
