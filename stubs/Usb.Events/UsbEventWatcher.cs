// Stand-in for Usb.Events (not served here): polls the OS's USB device list once a second and reports the differences.
namespace Usb.Events;

public sealed class UsbEventWatcher : IUsbEventWatcher
{
    private const string LinuxUsbDevicesDirectory = "/sys/bus/usb/devices";
    private static readonly TimeSpan PollInterval = TimeSpan.FromSeconds(1);

    private readonly string devicesDirectory;
    private readonly bool reportExistingDevices;
    private readonly bool includeInterfaces;
    private readonly bool includeRootHubs;
    private readonly object gate = new();
    private Dictionary<string, UsbDevice> knownDevices = new();
    private Timer? timer;
    private bool disposed;

    public event EventHandler<UsbDevice>? UsbDeviceAdded;

    public event EventHandler<UsbDevice>? UsbDeviceRemoved;

    /// <param name="startImmediately">Start watching now; otherwise on <see cref="Start"/>.</param>
    /// <param name="reportExistingDevices">Raise <see cref="UsbDeviceAdded"/> for the devices already present when watching starts.</param>
    /// <param name="includeInterfaces">Also report the devices' interfaces (sysfs entries such as "1-1:1.0").</param>
    /// <param name="includeRootHubs">Also report the host controllers' root hubs (sysfs entries such as "usb1").</param>
    public UsbEventWatcher(bool startImmediately = true, bool reportExistingDevices = false, bool includeInterfaces = false, bool includeRootHubs = false)
        : this(LinuxUsbDevicesDirectory, startImmediately, reportExistingDevices, includeInterfaces, includeRootHubs)
    {
    }

    internal UsbEventWatcher(string devicesDirectory, bool startImmediately, bool reportExistingDevices, bool includeInterfaces, bool includeRootHubs)
    {
        this.devicesDirectory = devicesDirectory;
        this.reportExistingDevices = reportExistingDevices;
        this.includeInterfaces = includeInterfaces;
        this.includeRootHubs = includeRootHubs;

        if (startImmediately)
            Start();
    }

    // Only Linux has a cheap list to poll (sysfs); elsewhere the watcher starts but never reports anything.
    public void Start()
    {
        lock (gate)
        {
            ObjectDisposedException.ThrowIf(disposed, this);

            if (timer != null || !OperatingSystem.IsLinux())
                return;

            // Without reportExistingDevices the devices present now are the baseline; otherwise the first poll reports them.
            if (!reportExistingDevices)
                knownDevices = ReadDevices();

            timer = new Timer(_ => Poll(), null, reportExistingDevices ? TimeSpan.Zero : PollInterval, Timeout.InfiniteTimeSpan);
        }
    }

    public void Dispose()
    {
        lock (gate)
        {
            if (disposed)
                return;

            disposed = true;
            timer?.Dispose();
            timer = null;
        }
    }

    private void Poll()
    {
        List<UsbDevice> added, removed;

        lock (gate)
        {
            if (disposed)
                return;

            var currentDevices = ReadDevices();

            // A device's attribute files can vanish just before its entry does: keep what was read while it was whole.
            foreach (var (name, known) in knownDevices)
            {
                if (known.VendorId != null && currentDevices.ContainsKey(name))
                    currentDevices[name] = known;
            }

            added = currentDevices.Where(pair => !knownDevices.ContainsKey(pair.Key)).Select(pair => pair.Value).ToList();
            removed = knownDevices.Where(pair => !currentDevices.ContainsKey(pair.Key)).Select(pair => pair.Value).ToList();
            knownDevices = currentDevices;
        }

        try
        {
            foreach (var device in removed)
                UsbDeviceRemoved?.Invoke(this, device);

            foreach (var device in added)
                UsbDeviceAdded?.Invoke(this, device);
        }
        finally
        {
            lock (gate)
            {
                // One-shot timer re-armed after each poll, so a slow handler never overlaps the next poll.
                if (!disposed)
                    timer?.Change(PollInterval, Timeout.InfiniteTimeSpan);
            }
        }
    }

    // Entries of /sys/bus/usb/devices: "usbN" root hubs, "B-P[.P...]" devices, "B-P:C.I" interfaces.
    private Dictionary<string, UsbDevice> ReadDevices()
    {
        var devices = new Dictionary<string, UsbDevice>(StringComparer.Ordinal);

        try
        {
            if (!Directory.Exists(devicesDirectory))
                return devices;

            foreach (var path in Directory.EnumerateFileSystemEntries(devicesDirectory))
            {
                var name = Path.GetFileName(path);
                var isInterface = name.Contains(':');
                var isRootHub = name.StartsWith("usb", StringComparison.Ordinal);

                if ((isInterface && !includeInterfaces) || (isRootHub && !includeRootHubs))
                    continue;

                // Keyed by name only: the attribute files can be missing for a moment while a device comes or goes.
                devices[name] = new UsbDevice(
                    name,
                    path,
                    TryReadLine(path, "idVendor"),
                    TryReadLine(path, "idProduct"),
                    TryReadLine(path, "manufacturer"),
                    TryReadLine(path, isInterface ? "interface" : "product"),
                    TryReadLine(path, "serial"));
            }
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
        }

        return devices;
    }

    private static string? TryReadLine(string directory, string fileName)
    {
        try
        {
            var path = Path.Combine(directory, fileName);
            return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            return null;
        }
    }
}
