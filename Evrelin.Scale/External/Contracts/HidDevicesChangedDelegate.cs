using Evrelin.Scale.External.Core.Records;

namespace Evrelin.Scale.External.Contracts;

public delegate void HidDevicesChangedDelegate(IEnumerable<NamedUsbDevice> devices);
