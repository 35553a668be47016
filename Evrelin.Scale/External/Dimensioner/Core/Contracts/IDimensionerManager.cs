/*
 * Declares how a single dimensioner port is used: it can be initialized by port name, or read with
 * event callbacks, a reading offset and a logging flag.
 */
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Contracts
{
    public interface IDimensionerManager
    {
        Task UseSerialDeviceAsync(string portName, CancellationTokenSource cancellationTokenSource,
            DimensionerReadingEvents dimensionerReadingEvents, Distance readingOffset, bool log);

        Task<IDimensionerSerialPort> InitializeSerialPortAsync(string portName);
    }
}
