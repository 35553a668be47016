/*
 * Connects to a dimensioner serial port through the injected provider and reads from it until the
 * reader finishes. UseSerialDeviceAsync first calls InitializeSerialPortAsync, which turns any
 * provider exception or null port into a logged error and a null result. Only a successfully
 * obtained port goes on to ReadFromSerialPortAsync and is disposed when reading ends. Reading
 * opens the port, starts the port's own ReadAsync loop on a thread-pool task, then asks the device
 * to stream continuously, and waits for the loop to finish.
 */
using Microsoft.Extensions.Logging;

using Evrelin.Scale.Core.Records;

using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Records;

using System.Threading;
using System.Threading.Tasks;

namespace Evrelin.Scale.External.Dimensioner.Core.Implementations;

public class DimensionerManager : IDimensionerManager
{
    #region Constructors

    public DimensionerManager(
        IDimensionerSerialPortProvider dimensionerSerialPortProvider,
        ILogger logger
        )
    {
        this.dimensionerSerialPortProvider = dimensionerSerialPortProvider;
        this.logger = logger;
    }

    #endregion Constructors

    #region Fields

    readonly IDimensionerSerialPortProvider dimensionerSerialPortProvider;
    readonly ILogger logger;

    #endregion Fields

    #region Methods

    public async Task UseSerialDeviceAsync(
        string portName,
        CancellationTokenSource portCancellationTokenSource,
        DimensionerReadingEvents dimensionerReadingEvents,
        Distance readingOffset,
        bool log
        )
    {
        IDimensionerSerialPort dimensionerSerialPort = await InitializeSerialPortAsync( portName );

        // A null port means the failure was already logged, so the method returns quietly without
        // reading.
        if (dimensionerSerialPort == null)
            return;

        using IDimensionerSerialPort disposeOnExitSerialPort = dimensionerSerialPort;

        // The using declaration above disposes the port when this await completes or throws.
        await ReadFromSerialPortAsync( dimensionerSerialPort, dimensionerReadingEvents, readingOffset, portCancellationTokenSource, log );
    }

    public async Task<IDimensionerSerialPort> InitializeSerialPortAsync( string portName )
    {
        (IDimensionerSerialPort dimensionerSerialPort, Exception exception) = await TryUseSerialPortAsync( dimensionerSerialPortProvider, portName );

        if (exception != null)
        {
            // Only the exception message is logged, not its stack trace.
            logger.LogError( exception.Message );

            return null;
        }

        // A provider that returns null without throwing is reported separately.
        if (dimensionerSerialPort == null)
        {
            logger.LogError( $"Could not initialize port {portName}!" );

            return null;
        }

        return dimensionerSerialPort;
    }

    async Task<(IDimensionerSerialPort, Exception)> TryUseSerialPortAsync(
        IDimensionerSerialPortProvider dimensionerSerialPortProvider,
        string portName = null
        )
    {
        try
        {
            // A null port name selects the provider's default dimensioner port instead of a named
            // one.
            IDimensionerSerialPort dimensionerSerialPort = portName is not null
                                                               ? await dimensionerSerialPortProvider.ConnectToDimensionerPortAsync( portName, false )
                                                               : await dimensionerSerialPortProvider.ConnectToDefaultDimensionerPortAsync( false );

            return (dimensionerSerialPort, null);
        }
        catch (Exception exception)
        {
            // The exception is returned rather than rethrown so the caller can log it and return
            // null.
            return (null, exception);
        }
    }

    async Task ReadFromSerialPortAsync(
        IDimensionerSerialPort dimensionerSerialPort,
        DimensionerReadingEvents dimensionerReadingEvents,
        Distance readingOffset,
        CancellationTokenSource portCancellationTokenSource,
        bool log
        )
    {
        if (log)
            logger.LogInformation( dimensionerSerialPort.Axis.HasValue
                                       ? $"Using port {dimensionerSerialPort.PortName}, representing the {dimensionerSerialPort.Axis} axis"
                                       : $"Using port {dimensionerSerialPort.PortName} with an unknown axis" );

        // The port is opened before the reader task starts, so ReadAsync never sees a closed port.
        dimensionerSerialPort.EnsurePortOpen();

        // The token only stops the task from starting if it is already cancelled; the same source
        // is also handed to ReadAsync, so the reading loop can observe or trigger cancellation.
        Task readerTask = Task.Run( () => dimensionerSerialPort.ReadAsync( readingOffset, dimensionerReadingEvents, portCancellationTokenSource ),
            portCancellationTokenSource.Token );

        // The reader is already running when continuous reading is requested, so early data has a
        // consumer.
        await dimensionerSerialPort.StartContinuousReadingAsync();

        // Exceptions or cancellation from ReadAsync surface here to the caller of
        // UseSerialDeviceAsync.
        await readerTask;
    }

    #endregion Methods
}
