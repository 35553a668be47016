/*
 * Drives one laser distance module over a serial port for a single dimensioner axis. Connecting
 * opens the port and reads the CTS and DSR input lines to work out whether it serves axis X, Y or
 * Z. StartContinuousReadingAsync cycles RTS, sends an auto-baud byte and then the
 * continuous-reading request. ReadAsync hands the port stream to the JRT reader and turns its
 * measurement, status and error callbacks into dimensioner events. Disconnect, which Dispose also
 * calls, raises RTS, sends a stop byte, then closes and disposes the port.
 */
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Extensions;
using Evrelin.Scale.External.Dimensioner.Core.Records;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Jrt.Core.Records;
using System.IO.Ports;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Implementations;

public class JrtDimensionerSerialPort : IDimensionerSerialPort
{
    /// <summary>
    /// One reader instance serves every ReadAsync call on this port.
    /// </summary>
    readonly IJrtReader jrtReader = new JrtReader();
    /// <summary>
    /// Null while disconnected; Axis is cleared at the same time.
    /// </summary>
    SerialPort? port;

    public JrtDimensionerSerialPort(string portName, bool log = false)
    {
        PortName = portName;
        EnableLogging = log;
        // Opening happens in the constructor, so port or axis errors surface as constructor
        // exceptions, which the provider catches.
        Connect();
    }

    public string PortName { get; }
    public bool EnableLogging { get; private set; }
    public DimensionerAxis? Axis { get; private set; }

    public void Connect()
    {
        // Releasing any previous port first means a reconnect never leaves two handles open on the
        // same port name.
        Disconnect();

        var newPort = CreateNewPort();
        port = newPort;
        Axis = DetermineAxis(newPort);
    }
    public void Disconnect()
    {
        if (port is not null)
        {
            TurnOff(port);
            ClosePort(port);
        }

        port = null;
        Axis = null;
    }
    public void EnsurePortOpen() =>
        port?.EnsureOpened();

    public async Task StartContinuousReadingAsync()
    {
        if (port is null)
            return;

        port.EnsureOpened();
        // Raising RTS and then dropping it, with 500 ms and 200 ms sleeps, blocks the caller for
        // about 0.7 s before any byte is sent.
        TurnOff(port);
        TurnOn(port);
        // The 0x55 byte goes out before the request so that the request follows it.
        ConfigureAutoBaudRate(port);
        port.Write(
            Constants.Requests.ContinuousReadingRequest,
            offset: 0,
            count: Constants.Requests.ContinuousReadingRequest.Length);
    }
    public Task ReadAsync(
        Distance readingOffset,
        DimensionerReadingEvents dimensionerReadingEvents,
        CancellationTokenSource cancellationTokenSource)
    {
        if (port is null)
            return Task.CompletedTask;

        port.EnsureOpened();

        // Only the status, measurement and error callbacks are given handlers here.
        var jrtRegisterEvents = new JrtRegisterEvents(
            StatusReadingReceived: response =>
                dimensionerReadingEvents.MalformedReadingReceived(
                    Axis,
                    $"{response.StatusCode} status received"),
            VoltageReadingReceived: null!,
            ModuleSerialNumberReadingReceived: null!,
            LaserPowerReadingReceived: null!,
            MeasurementReadingReceived: response =>
            {
                // Dividing by 10D keeps the fraction, so 1234 mm becomes 123.4 cm rather than 123.
                var reading = DistanceFactory.Centimeters(response.ReadingInMillimeters / 10D);
                dimensionerReadingEvents.ReadingReceived(Axis, reading);
            },
            ErrorReceived: exception =>
                dimensionerReadingEvents.ErrorReceived(exception, cancellationTokenSource));

        // The returned task is already complete, so this method returns only once ReadToEnd itself
        // returns.
        this.jrtReader.ReadToEnd(
            Constants.Requests.ContinuousReadingRequest,
            port.BaseStream,
            jrtRegisterEvents,
            cancellationTokenSource.Token);

        return Task.CompletedTask;
    }

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The class has no finalizer, so only the disposing path does any work.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
            Disconnect();
    }

    private void ClosePort(SerialPort port)
    {
        // The stop byte needs an open port, so it is written before the port is closed.
        StopContinuousReading(port);
        port.EnsureClosed(sleepOnly: false);
        port.Dispose();
    }
    /// <summary>
    /// The port is set to 19200 baud, 8 data bits, no parity and one stop bit, with 5-second read
    /// and write timeouts.
    /// </summary>
    private SerialPort CreateNewPort() => new()
    {
        PortName = PortName,
        BaudRate = 19_200,
        Parity = Parity.None,
        DataBits = 8,
        StopBits = StopBits.One,
        Handshake = Handshake.None,
        ReadTimeout = 5_000,
        WriteTimeout = 5_000
    };
    private DimensionerAxis? DetermineAxis(SerialPort port)
    {
        port.EnsureOpened();

        var cts = port.CtsHolding;
        var dsr = port.DsrHolding;

        // For example, CTS high with DSR low gives X; if neither line is high, Axis stays null.
        return (cts, dsr) switch
        {
            (true, false) => DimensionerAxis.X,
            (false, true) => DimensionerAxis.Y,
            (true, true) => DimensionerAxis.Z,
            _ => null
        };
    }
    private void TurnOff(SerialPort serialPort)
    {
        serialPort.RtsEnable = true;
        Thread.Sleep(500);
    }
    private void TurnOn(SerialPort serialPort)
    {
        serialPort.RtsEnable = false;
        Thread.Sleep(200);
    }
    private void ConfigureAutoBaudRate(SerialPort serialPort)
    {
        serialPort.EnsureOpened();
        serialPort.Write([0x55], offset: 0, count: 1);
    }
    private void StopContinuousReading(SerialPort serialPort)
    {
        serialPort.EnsureOpened();
        serialPort.Write([0x58], offset: 0, count: 1);
    }
}
