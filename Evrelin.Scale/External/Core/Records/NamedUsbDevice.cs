namespace Evrelin.Scale.External.Core.Records;

public sealed record NamedUsbDevice(UsbDevice Device, string? ProductName);
