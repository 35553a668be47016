/*
 * Exposes one event for changes in the set of attached USB devices.
 */
namespace Evrelin.Scale.External.Pennsylvania.Contracts;

public interface IUsbEnumeratorService : IDisposable
{
    event EventHandler<EventArgs>? UsbDevicesChanged;
}
