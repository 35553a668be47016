/*
 * Returns the text of each Wi-Fi script by reading a matching string property of the Linux
 * Resources class; nothing here runs or caches them, and the methods share no state.
 */
using Evrelin.Scale.Network.Common.Contracts;
using Evrelin.Scale.Network.Linux.Properties;

namespace Evrelin.Scale.Network.Linux.Providers;

/// <summary>
/// Each method passes its resource through unchanged, so script bodies are edited in the resources.
/// </summary>
public class LinuxWifiScriptsProvider : IWifiScriptsProvider
{
    public string GetScriptContentsOfGetAvailableNetworksRaw() => Resources.get_available_networks_raw;
    public string GetScriptContentsOfGetCurrentNetworkSsid() => Resources.get_current_network_ssid;
    public string GetScriptContentsOfGetConnectivityType() => Resources.get_connectivity_type;
    public string GetScriptContentsOfHasWifiAdapter() => Resources.has_wifi_adapter;
    public string GetScriptContentsOfAddNewWifi() => Resources.add_new_wifi;
    public string GetScriptContentsOfClearWifiConfig() => Resources.clear_wifi_config;
    /// <summary>
    /// Reads a different resource from AddNewWifi.
    /// </summary>
    public string GetScriptContentsOfAddNewWifiSafe() => Resources.add_new_wifi_safe;
}
