using System.Reflection;

namespace Evrelin.Scale.External.Dimensioner.RaspberryPi;

/// <summary>
/// The scripts embedded in the assembly, by name.
/// </summary>
internal static class Resources
{
    public static string list_serial_devices_descriptions => Read("list_serial_devices_descriptions.sh");

    private static string Read(string name)
    {
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream($"{typeof(Resources).Namespace}.{name}")
            ?? throw new InvalidOperationException($"Script resource '{name}' is missing!");
        using var reader = new StreamReader(stream);
        return reader.ReadToEnd();
    }
}
