using Evrelin.Scale.Network.Common.Enums;
using Evrelin.Scale.Network.Common.Records;
using Evrelin.Scale.Network.Linux.Providers;
using Evrelin.Scale.Network.RaspberryPi.Implementation;

namespace Evrelin.Scale.Tests.Network;

/// <summary>
/// The tests put fake network tools first on the process's PATH, so they run one at a time.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public sealed class FakeNetworkToolsCollection
{
    public const string Name = "Fake network tools on PATH";
}

/// <summary>
/// The Wi-Fi service runs its real scripts against fake wpa_cli, iw, ip and sleep that print captured outputs.
/// </summary>
[Collection(FakeNetworkToolsCollection.Name)]
public sealed class BashNetworkConfigServiceTests : IDisposable
{
    private const string IwDev =
        "phy#0\n\tUnnamed/non-netdev interface\n\t\twdev 0x2\n\t\ttype P2P-device\n" +
        "\tInterface wlan0\n\t\tifindex 3\n\t\twdev 0x1\n\t\taddr b8:27:eb:12:34:56\n\t\tssid us.evnolia.com\n\t\ttype managed\n";

    private const string ScanResults =
        "bssid / frequency / signal level / flags / ssid\n" +
        "80:2a:a8:03:5b:38\t2437\t-49\t[WPA2-PSK-CCMP][ESS]\tus.evnolia.com\n" +
        "74:83:c2:94:11:b6\t2412\t-51\t[WPA2-PSK-CCMP][ESS]\tus.evnolia.com\n" +
        "80:2a:a8:04:5b:38\t5745\t-55\t[WPA2-PSK-CCMP][ESS]\tus.evnolia.com\n" +
        "92:2a:a8:03:5b:38\t2437\t-49\t[WPA2-PSK-CCMP][ESS]\tEvnoLiaGuest\n" +
        "ee:5c:68:0a:17:05\t2437\t-45\t[WPA2-PSK-CCMP][WPS][ESS][P2P]\tDIRECT - 05 - HP M280 LaserJet\n" +
        "86:83:c2:95:11:b6\t5220\t-40\t[WPA2-PSK-CCMP][ESS]\t\n" +
        "c8:d7:19:3c:f3:ba\t2452\t-30\t[WEP][ESS]\tLinksys07600\n" +
        "b0:be:76:89:d1:e8\t2432\t-79\t[WPA-PSK-CCMP+TKIP][WPA2-PSK-CCMP+TKIP][WPS][ESS]\tServer_WIFI\n";

    private const string Status =
        "bssid=80:2a:a8:03:5b:38\nfreq={0}\nssid=us.evnolia.com\nid={1}\nmode=station\nwifi_generation=4\npairwise_cipher=CCMP\n" +
        "group_cipher=CCMP\nkey_mgmt=WPA2-PSK\nwpa_state=COMPLETED\nip_address=192.168.1.51\naddress=b8:27:eb:12:34:56\n";

    private const WifiFlags Wpa2Psk = WifiFlags.SECURITY_WPA2 | WifiFlags.AUTHENTICATION_PSK | WifiFlags.ENCRYPTION_CCMP | WifiFlags.SERVICESET_EXTENDED;

    private readonly string tools = Directory.CreateTempSubdirectory("fake-network-tools").FullName;
    private readonly string? path = Environment.GetEnvironmentVariable("PATH");
    private readonly BashNetworkConfigService service = new(new LinuxWifiScriptsProvider());

    public BashNetworkConfigServiceTests()
    {
        Tool("wpa_cli", """
            echo "$*" >> "${0%/*}/calls"
            [ "$1" = -i ] && shift 2
            case $1 in
                scan_results|status) cat "${0%/*}/$1.out" ;;
                add_network) echo 1 ;;
                list_networks) printf 'network id / ssid / bssid / flags\n0\tOldNetwork\tany\t[DISABLED]\n1\tus.evnolia.com\tany\t[CURRENT]\n' ;;
                set_network) [ "$3" = psk ] && [ ${#4} -lt 10 ] && echo FAIL || echo OK ;;
                *) echo OK ;;
            esac
            """);
        Tool("iw", "cat \"${0%/*}/iw.out\"");
        Tool("ip", "cat \"${0%/*}/route.out\" 2>/dev/null");
        Tool("sleep", ":");
        Output("iw.out", IwDev);
        Environment.SetEnvironmentVariable("PATH", $"{tools}:{path}");
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PATH", path);
        Directory.Delete(tools, true);
    }

    private string[] Calls => File.ReadAllLines(Path.Combine(tools, "calls"));

    private void Output(string name, string text) => File.WriteAllText(Path.Combine(tools, name), text);

    private void Tool(string name, string script)
    {
        var file = Path.Combine(tools, name);
        File.WriteAllText(file, $"#!/bin/bash\n{script}\n");
        File.SetUnixFileMode(file, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
    }

    [Fact]
    public async Task Scan_lists_each_named_network_once_at_its_strongest_strongest_first()
    {
        Output("scan_results.out", ScanResults);

        var networks = (await service.GetAvailableWifiNetworksAsync()).ToList();

        Assert.Equal(["Linksys07600", "DIRECT - 05 - HP M280 LaserJet", "us.evnolia.com", "EvnoLiaGuest", "Server_WIFI"], networks.Select(network => network.SSID));
        Assert.Equal(new WifiNetwork("80:2a:a8:03:5b:38", 2437, -49, Wpa2Psk, "us.evnolia.com"), networks[2]);
        Assert.Equal(["-i wlan0 scan", "-i wlan0 scan_results"], Calls);

        // A busy place: more results than a pipe holds are read whole.
        Output("scan_results.out", string.Concat(Enumerable.Range(0, 2000).Select(i => $"80:2a:a8:03:{i / 256:x2}:{i % 256:x2}\t2437\t-49\t[ESS]\tNetwork {i}\n")));
        Assert.Equal(2000, (await Task.Run(service.GetAvailableWifiNetworksAsync).WaitAsync(TimeSpan.FromSeconds(10))).Count());
    }

    [Theory]
    [InlineData("2437", 2437)]
    [InlineData("5.745", 5745)]
    public async Task Current_network_over_wifi_is_read_from_the_wpa_status_in_mhz(string freq, int mhz)
    {
        Output("route.out", "default via 192.168.1.1 dev wlan0 proto dhcp src 192.168.1.51 metric 303\n");
        Output("status.out", string.Format(Status, freq, 0));

        var current = await service.GetCurrentlyConnectedNetworkAsync();

        Assert.True(current.IsWireless);
        Assert.Equal(new WifiNetwork("80:2a:a8:03:5b:38", mhz, 0, WifiFlags.NONE, "us.evnolia.com"), current.AsT0);
    }

    [Fact]
    public async Task Current_network_over_a_cable_is_wired()
    {
        Output("route.out", "default via 192.168.1.1 dev eth0 proto dhcp src 192.168.1.50 metric 202\n");
        Output("status.out", string.Format(Status, "2437", 0));

        var current = await service.GetCurrentlyConnectedNetworkAsync();

        Assert.True(current.IsWired);
    }

    [Fact]
    public async Task No_current_network_while_wpa_supplicant_is_disconnected_and_offline()
    {
        Output("status.out", "wpa_state=DISCONNECTED\naddress=b8:27:eb:12:34:56\n");

        Assert.Null(await service.GetCurrentlyConnectedNetworkAsync());
    }

    [Fact]
    public async Task A_wireless_interface_is_an_adapter()
    {
        Assert.True(await service.GetWifiAdapterAvailabilityAsync());
    }

    [Fact]
    public async Task Connecting_with_a_password_keeps_only_the_new_network_once_connected_and_saves_it()
    {
        Output("status.out", string.Format(Status, "2437", 1));

        var connected = await service.ConnectToWifiNetworkAsync(new WifiNetwork("80:2a:a8:03:5b:38", 2437, -49, Wpa2Psk, "us.evnolia.com"), "evnolia-secret");

        Assert.True(connected);
        Assert.Equal(["-i wlan0 add_network", "-i wlan0 set_network 1 ssid \"us.evnolia.com\"", "-i wlan0 set_network 1 psk \"evnolia-secret\"",
            "-i wlan0 select_network 1", "-i wlan0 status", "-i wlan0 list_networks", "-i wlan0 remove_network 0", "-i wlan0 save_config"], Calls);
    }

    [Fact]
    public async Task A_refused_password_fails_and_reloads_the_saved_configuration()
    {
        var connected = await service.ConnectToWifiNetworkAsync(new WifiNetwork("80:2a:a8:03:5b:38", 2437, -49, Wpa2Psk, "us.evnolia.com"), "short");

        Assert.False(connected);
        Assert.Equal("-i wlan0 reconfigure", Calls[^1]);
        Assert.DoesNotContain(Calls, call => call.Contains("select_network") || call.Contains("save_config"));
    }
}
