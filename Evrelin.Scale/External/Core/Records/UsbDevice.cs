namespace Evrelin.Scale.External.Core.Records;

public sealed record UsbDevice(UsbId UsbId, string? Manufacturer);
