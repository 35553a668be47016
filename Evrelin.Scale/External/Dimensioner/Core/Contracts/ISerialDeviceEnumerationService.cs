/*
 * Contract for listing the available serial devices asynchronously as records.
 */
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Contracts
{
    public interface ISerialDeviceEnumerationService
    {
        Task<IEnumerable<SerialDevice>> ListSerialDevicesAsync();
    }
}
