/*
 * Simulates network configuration without real hardware. A fixed scan listing is parsed into Wi-Fi
 * records, then its signal levels and selection are randomized, and delays mimic scan and connect
 * times. A single static connected-network value is read and replaced by every instance.
 */
using Evrelin.Scale.Network.Common.Contracts;
using Evrelin.Scale.Network.Common.Enums;
using Evrelin.Scale.Network.Common.Models;
using Evrelin.Scale.Network.Common.Records;
using Evrelin.Scale.Wifi.Common.Extensions;

namespace Evrelin.Scale.Network.Mock.Implementation;

public class MockNetworkConfigService
    : INetworkConfigService
{
    /// <summary>
    /// Static, so a connection made through one instance is visible to all others for the life of
    /// the process.
    /// </summary>
    private static WiredOrWirelessNetwork? currentlyConnectedNetwork;

    public MockNetworkConfigService()
    {
        // Only the first construction stores the placeholder network; later instances keep
        // whatever ConnectToWifiNetworkAsync last stored.
        if(currentlyConnectedNetwork is null)
        {
            currentlyConnectedNetwork = new WifiNetwork(string.Empty, 0, 0, default, "MockNetwork");
        }
    }

    public async Task<IEnumerable<WifiNetwork>> GetAvailableWifiNetworksAsync()
    {
        var rnd = new Random();
        // Lines whose parse yields null are dropped. Each signal is lowered by 1 to 4, since the
        // upper bound of Next is exclusive, and blank SSIDs are removed. Sorting strongest first
        // lets GroupBy plus First keep the strongest entry per SSID: after jitter, a -49 entry
        // dropping to -50 still beats a -51 entry dropping to -55. Finally each network survives
        // with about a one-in-three chance, so results differ per call and may be empty.
        return
            (await GetAvailableWifiNetworksRaw())
            .Select((string networkString) => networkString.ToRecord())
            .Where((WifiNetwork? network) => network is not null)
            .Select((WifiNetwork network) => network)
            .Select((WifiNetwork network) => network with { SignalLevel = network.SignalLevel - rnd.Next(1, 5) })
            .ToList()
            .Where((WifiNetwork network) => !string.IsNullOrWhiteSpace(network.SSID))
            .ToList()
            .OrderByDescending((WifiNetwork network) => network.SignalLevel)
            .ToList()
            .GroupBy((WifiNetwork p) => p.SSID)
            .Select((IGrouping<string, WifiNetwork> g) => g.First())
            .ToList()
            .Where((WifiNetwork _) => (rnd.Next() % 3 == 0))
            .ToList();
    }

    public async Task<WiredOrWirelessNetwork?> GetCurrentlyConnectedNetworkAsync()
        => currentlyConnectedNetwork;

    public async Task<bool> GetWifiAdapterAvailabilityAsync() => true;

    /// <summary>
    /// The password is ignored. After a two-second wait the call always succeeds and replaces the
    /// shared connected network.
    /// </summary>
    public async Task<bool> ConnectToWifiNetworkAsync(WifiNetwork network, string password)
    {
        await Task.Delay(2000);
        currentlyConnectedNetwork = network;
        return true;
    }

    private async Task<IEnumerable<string>> GetAvailableWifiNetworksRaw()
    {
        var rawScriptOutput = new string[] {
            "# Initiating SSID scan [5s sec] ...",
            "OK",
            "",
            "bssid / frequency / signal level / flags / ssid",
            "80:2a:a8:03:5b:38       2437    -49     [WPA2-PSK-CCMP][ESS]    us.evnolia.com",
            "92:2a:a8:03:5b:38       2437 -49 [WPA2-PSK-CCMP][ESS]    EvnoLiaGuest",
            "74:83:c2:94:11:b6       2412 -51 [WPA2-PSK-CCMP][ESS]    us.evnolia.com",
            "74:83:c2:95:11:b6       5220 -71 [WPA2-PSK-CCMP][ESS]    us.evnolia.com",
            "80:2a:a8:04:5b:38       5745 -55 [WPA2-PSK-CCMP][ESS]    us.evnolia.com",
            "ee:5c:68:0a:17:05       2437 -45 [WPA2-PSK-CCMP][WPS][ESS][P2P]  DIRECT - 05 - HP M280 LaserJet",
            "70:70:8b:81:9d:40       2462 -70 [WPA2-PSK-CCMP][ESS]    AIS - BAC",
            "86:83:c2:94:11:b6       2412 -60 [WPA2-PSK-CCMP][ESS]    EvnoLiaGuest",
            "86:83:c2:95:11:b6       5220 -70 [WPA2-PSK-CCMP][ESS]",
            "c8:d7:19:3c:f3:bb       5220 -74 [WPA2-PSK-CCMP][WPS][ESS]       Linksys07600_5GHz",
            "ca:d7:19:3c:f3:bc       2417 -33 [WPA2-PSK-CCMP][ESS]    \\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00\\x00",
            "c8:d7:19:3c:f3:ba       2452 -30 [WEP][ESS]      Linksys07600",
            "92:2a:a8:04:5b:38       5745 -51 [WPA2-PSK-CCMP][ESS]",
            "84:72:07:18:29:03       2437 -74 [WPS][ESS]      WINIX SMART",
            "76:83:c2:95:11:b6       5220 -71 [WPA2-PSK-CCMP][ESS]",
            "a2:2a:a8:03:5b:38       2437 -50 [WPA2-PSK-CCMP][ESS]",
            "b0:be:76:89:d1:e8       2432 -79 [WPA-PSK-CCMP+TKIP][WPA2-PSK-CCMP+TKIP][WPS][ESS]       Server_WIFI",
            "82:2a:a8:04:5b:38       5745 -55 [WPA2-PSK-CCMP][ESS]",
            "00:1f:45:7f:f2:d1       5200 -81 [ESS]   ATOS - GUEST(UCC)" };

        // Waits five seconds to mimic a real scan, so every call to GetAvailableWifiNetworksAsync
        // takes at least this long.
        await Task.Delay(5000);

        return rawScriptOutput;
    }
}
