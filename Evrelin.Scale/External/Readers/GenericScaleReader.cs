using Evrelin.Scale.External.Contracts;
using Evrelin.Scale.External.Core.Contracts;
using Evrelin.Scale.External.Core.Records;

namespace Evrelin.Scale.External.Readers;

public sealed class GenericScaleReader(UsbId usbId, IHidStreamProvider hidStreamProvider, IHidScaleStreamInspector hidScaleStreamInspector)
    : HidScaleReaderBase(usbId, hidStreamProvider, hidScaleStreamInspector);
