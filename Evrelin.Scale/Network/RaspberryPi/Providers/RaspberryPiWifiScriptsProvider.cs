/*
 * Supplies the text of the Wi‑Fi scripts that IWifiScriptsProvider asks for, each method returning
 * one string resource from the Linux project's Resources class. Nothing is computed or cached
 * here, so changing a script means editing the resource, not this class.
 */
using System;
using Evrelin.Scale.Network.Common.Contracts;
using Evrelin.Scale.Network.Linux.Properties;

namespace Evrelin.Scale.Network.RaspberryPi.Providers
{
  /// <summary>
  /// Any use of this class gets a compiler warning pointing to LinuxWifiScriptsProvider.
  /// </summary>
  [Obsolete("Use LinuxWifiScriptsProvider")]
  public class RaspberryPiWifiScriptsProvider : IWifiScriptsProvider
  {
    public string GetScriptContentsOfGetAvailableNetworksRaw()
    {
      return Resources.get_available_networks_raw;
    }

    public string GetScriptContentsOfGetCurrentNetworkSsid()
    {
      return Resources.get_current_network_ssid;
    }

    public string GetScriptContentsOfGetConnectivityType()
    {
      return Resources.get_connectivity_type;
    }

    public string GetScriptContentsOfHasWifiAdapter()
    {
      return Resources.has_wifi_adapter;
    }

    public string GetScriptContentsOfAddNewWifi()
    {
      return Resources.add_new_wifi;
    }

    public string GetScriptContentsOfClearWifiConfig()
    {
      return Resources.clear_wifi_config;
    }

    public string GetScriptContentsOfAddNewWifiSafe()
    {
      // This is a different resource from add_new_wifi, and the caller picks which of the two to
      // use.
      return Resources.add_new_wifi_safe;
    }
  }
}
