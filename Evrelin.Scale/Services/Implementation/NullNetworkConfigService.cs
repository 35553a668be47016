namespace Evrelin.Scale.Services.Implementation;

using Network.Common.Contracts;
using Network.Common.Models;
using Network.Common.Records;

/// <summary>
/// Dummy service that serves as a fallback for the real <see cref="INetworkConfigService"/>
/// for platforms such as UNIX (where the app is running during testing).
/// </summary>
public class NullNetworkConfigService : INetworkConfigService
{
    #region Public API

    /// <summary>
    /// Dummy method that simulates a "Wi-Fi network connected" state forever, even if a network
    /// SSID was passed in with an optional password.
    /// </summary>
    public async Task<bool> ConnectToWifiNetworkAsync(WifiNetwork network, string? password = null)
    {
        // Always succeeds, whatever network or password is given.
        return true;
    }

    /// <summary>
    /// Dummy method that serves a blank list of "discovered" Wi-Fi networks as a result.
    /// </summary>
    public async Task<IEnumerable<WifiNetwork>> GetAvailableWifiNetworksAsync()
    {
        // Returns an empty list rather than null, so callers can enumerate the result directly;
        // with the adapter reported available, scans simply find nothing.
        return new List<WifiNetwork>();
    }

    /// <summary>
    /// Dummy method that serves a null result instead of currently connected to a network SSID.
    /// </summary>
    public async Task<WiredOrWirelessNetwork?> GetCurrentlyConnectedNetworkAsync()
    {
        // Null stands for no current connection, even after a reported successful connect.
        return null;
    }

    /// <summary>
    /// Dummy method that serves a result in which a Wi-Fi adapter is always found (even if it is not running).
    /// </summary>
    public async Task<bool> GetWifiAdapterAvailabilityAsync()
    {
        return true;
    }

    #endregion
}
