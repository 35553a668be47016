namespace Evrelin.Scale.Network.Common.Contracts;

/// <summary>
/// Provides a service layer to access the scripts used for getting wifi values
/// </summary>
public interface IWifiScriptsProvider
{
    /// <summary>
    /// Gets the contents of the get-available-networks-raw.sh
    /// </summary>
    string GetScriptContentsOfGetAvailableNetworksRaw();

    /// <summary>
    /// Gets the contents of the get-current-network-ssid.sh
    /// </summary>
    string GetScriptContentsOfGetCurrentNetworkSsid();

    /// <summary>
    /// Gets the contents of the connectivity type detection script
    /// </summary>
    string GetScriptContentsOfGetConnectivityType();

    /// <summary>
    /// Gets the contents of the has-wifi-adapter.sh
    /// </summary>
    string GetScriptContentsOfHasWifiAdapter();

    /// <summary>
    /// Gets the contents of the add-new-wifi.sh
    /// </summary>
    string GetScriptContentsOfAddNewWifi();

    /// <summary>
    /// Gets the contents of the clear-wifi-config.sh
    /// </summary>
    string GetScriptContentsOfClearWifiConfig();

    /// <summary>
    /// Gets the contents of the safe variant of the add-new-wifi script
    /// </summary>
    string GetScriptContentsOfAddNewWifiSafe();
}
