/*
 * Holds the fixed strings shared by the bash-based network code: the interface name and rescan
 * time passed to scripts, the exact output lines that mean success, the keys of key=value output
 * lines, and the dictionary keys that name each temporary connect script.
 */
namespace Evrelin.Scale.Network.Bash
{
    public static class Constants
    {
        public const string DefaultNetworkInterface = "default";

        public const string DefaultWifiRescanTime = "10s";

        /// <summary>
        /// Compared against the adapter check's whole output rejoined, not against a single line.
        /// </summary>
        public const string WifiAdapterAvailableOutput = "Yes";

        /// <summary>
        /// Must equal the script's last non-empty output line exactly.
        /// </summary>
        public const string SuccessfullyConnectedToNetworkOutput = "Done.";

        public static class NetworkConnectivityTypes
        {
            public const string Ethernet = "ethernet";

            public const string Wifi = "wifi";
        }

        public static class NetworkDetailsKeys
        {
            public const string Bssid = "bssid";

            public const string Frequency = "freq";

            public const string Ssid = "ssid";

            public const string Type = "type";
        }

        public static class ScriptFilenames
        {
            public const string AddNewWifi = "add_new_wifi";

            public const string ClearWifiConfig = "clear_wifi_config";

            public const string AddNewWifiSafe = "add_new_wifi_safe";
        }

        public static class WifiFlagsKeys
        {
            public const string PairwiseCipher = "pairwise_cipher";

            public const string GroupCipher = "group_cipher";

            public const string KeyManagement = "key_mgmt";

            public const string Supports5Ghz = "ieee80211ac";
        }
    }
}
