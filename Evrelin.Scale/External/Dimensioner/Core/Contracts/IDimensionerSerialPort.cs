/*
 * Contract for one dimensioner serial connection. It exposes its port name, an axis that may be
 * null and a logging flag, lets the port be connected, disconnected and kept open, and delivers
 * readings asynchronously through supplied event callbacks.
 */
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Contracts
{
    public interface IDimensionerSerialPort : IDisposable
    {
        DimensionerAxis? Axis { get; }
        string PortName { get; }
        bool EnableLogging { get; }

        void Connect();
        void Disconnect();

        void EnsurePortOpen();

        Task StartContinuousReadingAsync();
        Task ReadAsync(Distance readingOffset,
            DimensionerReadingEvents dimensionerReadingEvents,
            CancellationTokenSource cancellationTokenSource);
    }
}
