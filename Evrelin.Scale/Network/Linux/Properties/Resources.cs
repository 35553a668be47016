using System.Reflection;

namespace Evrelin.Scale.Network.Linux.Properties;

/// <summary>
/// The Wi-Fi scripts embedded in the assembly, by name.
/// </summary>
internal static class Resources
{
    public static string get_available_networks_raw => Read("get_available_networks_raw.sh");
    public static string get_current_network_ssid => Read("get_current_network_ssid.sh");
    public static string get_connectivity_type => Read("get_connectivity_type.sh");
    public static string has_wifi_adapter => Read("has_wifi_adapter.sh");
    public static string add_new_wifi => Read("add_new_wifi.sh");
    public static string clear_wifi_config => Read("clear_wifi_config.sh");
    public static string add_new_wifi_safe => Read("add_new_wifi_safe.sh");

    private static string Read(string name)
    {
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"{typeof(Resources).Namespace}.{name}")
            ?? throw new InvalidOperationException($"Script resource '{name}' is missing!");
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }
}
