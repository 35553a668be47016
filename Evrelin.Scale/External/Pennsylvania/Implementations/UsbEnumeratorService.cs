/*
 * Wraps a USB event watcher and turns both device-added and device-removed notifications into one
 * UsbDevicesChanged event with empty arguments. Subscribers learn only that the device set
 * changed, not which device. Dispose stops the watcher on the first call, and later calls do
 * nothing.
 */
using Evrelin.Scale.External.Pennsylvania.Contracts;
using Usb.Events;

namespace Evrelin.Scale.External.Pennsylvania.Implementations;

public sealed class UsbEnumeratorService : IUsbEnumeratorService, IDisposable
{
    private bool disposed;
    private IUsbEventWatcher usbEventWatcher;

    public event EventHandler<EventArgs>? UsbDevicesChanged;

    public UsbEnumeratorService()
    {
        IUsbEventWatcher watcher = new UsbEventWatcher(true, false, false, false);
        usbEventWatcher = watcher;
        watcher.UsbDeviceRemoved += (_, device) => UsbDevicesChanged?.Invoke(this, new());
        watcher.UsbDeviceAdded += (_, device) => UsbDevicesChanged?.Invoke(this, new());
    }

    public void Dispose()
    {
        if (!disposed)
        {
            disposed = true;
            usbEventWatcher.Dispose();
        }
    }
}
