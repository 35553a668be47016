using EvnoLia.Results;

using Evrelin.Scale.External.Core.Records;

namespace Evrelin.Scale.External.Core.Contracts;

public interface IHidStreamProvider
{
    Result<Stream> TryOpenStream(UsbId usbId);
}
