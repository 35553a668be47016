// Stand-in for RJCP.SerialPortStream (not served here): lists the serial ports with a description read cheaply from the OS.
using System.IO.Ports;
using Microsoft.Win32;

namespace RJCP.IO.Ports;

public static class SerialPortStream
{
    private const string LinuxTtyClassDirectory = "/sys/class/tty";
    private const int MaxLevelsToUsbDevice = 4;
    private const string WindowsDeviceEnumKey = @"SYSTEM\CurrentControlSet\Enum";
    private static readonly string[] WindowsSerialBuses = ["USB", "FTDIBUS"];

    public static PortDescription[] GetPortDescriptions()
    {
        string[] ports;

        try
        {
            ports = SerialPort.GetPortNames();
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or PlatformNotSupportedException)
        {
            return [];
        }

        var windowsNames = OperatingSystem.IsWindows() ? ResolveWindowsFriendlyNames() : null;

        return ports
            .Distinct()
            .Select(port => new PortDescription(port, ResolveDescription(port, windowsNames)))
            .ToArray();
    }

    private static string ResolveDescription(string port, Dictionary<string, string>? windowsNames)
    {
        if (windowsNames != null)
            return windowsNames.GetValueOrDefault(port, string.Empty);

        if (OperatingSystem.IsLinux())
            return ResolveLinuxDescription(port, LinuxTtyClassDirectory);

        return string.Empty;
    }

    // Linux: /sys/class/tty/<name>/device points into the device tree; the USB interface above it may have an
    // "interface" file and the USB device above that "manufacturer" and "product" files.
    internal static string ResolveLinuxDescription(string port, string ttyClassDirectory)
    {
        try
        {
            var classEntry = ResolveLink(Path.Combine(ttyClassDirectory, Path.GetFileName(port)));
            var device = classEntry == null ? null : ResolveLink(Path.Combine(classEntry, "device"));

            if (device == null || !Directory.Exists(device))
                return string.Empty;

            string? manufacturer = null, product = null, usbInterface = null;

            var directory = new DirectoryInfo(device);

            for (var level = 0; directory != null && level < MaxLevelsToUsbDevice; level++, directory = directory.Parent)
            {
                usbInterface ??= TryReadLine(Path.Combine(directory.FullName, "interface"));

                if (File.Exists(Path.Combine(directory.FullName, "idVendor")))
                {
                    manufacturer = TryReadLine(Path.Combine(directory.FullName, "manufacturer"));
                    product = TryReadLine(Path.Combine(directory.FullName, "product"));
                    break;
                }
            }

            var parts = new List<string>();

            foreach (var part in new[] { manufacturer, product, usbInterface })
            {
                if (!string.IsNullOrEmpty(part) && !parts.Any(p => p.Contains(part, StringComparison.Ordinal)))
                    parts.Add(part);
            }

            return string.Join(" ", parts);
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            return string.Empty;
        }
    }

    // The link's own directory must already be a real path: link targets in sysfs are relative.
    private static string? ResolveLink(string path)
    {
        var entry = new DirectoryInfo(path);

        if (!entry.Exists)
            return null;

        return entry.LinkTarget == null
            ? entry.FullName
            : Path.GetFullPath(entry.LinkTarget, entry.Parent!.FullName);
    }

    private static string? TryReadLine(string path)
    {
        try
        {
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            return null;
        }
    }

    // Windows: the device's registry key names its COM port (Device Parameters\PortName) beside its FriendlyName,
    // e.g. "Silicon Labs CP210x USB to UART Bridge (COM3)". Keys of unplugged devices stay, so the first one wins.
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    private static Dictionary<string, string> ResolveWindowsFriendlyNames()
    {
        var names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        try
        {
            using var enumKey = Registry.LocalMachine.OpenSubKey(WindowsDeviceEnumKey);

            foreach (var busName in WindowsSerialBuses)
            {
                using var busKey = enumKey?.OpenSubKey(busName);

                foreach (var hardwareId in busKey?.GetSubKeyNames() ?? [])
                {
                    using var hardwareKey = busKey!.OpenSubKey(hardwareId);

                    foreach (var instanceId in hardwareKey?.GetSubKeyNames() ?? [])
                    {
                        using var instanceKey = hardwareKey!.OpenSubKey(instanceId);
                        using var parametersKey = instanceKey?.OpenSubKey("Device Parameters");

                        if (parametersKey?.GetValue("PortName") is string portName
                            && (instanceKey!.GetValue("FriendlyName") ?? instanceKey.GetValue("DeviceDesc")) is string friendlyName)
                        {
                            // DeviceDesc may come as "@driver.inf,%key%;Text": the text is after the last ';'.
                            names.TryAdd(portName, friendlyName[(friendlyName.LastIndexOf(';') + 1)..]);
                        }
                    }
                }
            }
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException or System.Security.SecurityException)
        {
        }

        return names;
    }
}
