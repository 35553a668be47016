// Stand-in for Usb.Events (not served here): what is known of a USB device that came or went.
namespace Usb.Events;

public sealed record UsbDevice(
    string DeviceName,
    string DeviceSystemPath,
    string? VendorId = null,
    string? ProductId = null,
    string? Vendor = null,
    string? Product = null,
    string? SerialNumber = null);
