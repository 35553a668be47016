// Stand-in for Usb.Events (not served here): the watcher contract, told when USB devices come and go.
namespace Usb.Events;

public interface IUsbEventWatcher : IDisposable
{
    event EventHandler<UsbDevice>? UsbDeviceAdded;

    event EventHandler<UsbDevice>? UsbDeviceRemoved;
}
