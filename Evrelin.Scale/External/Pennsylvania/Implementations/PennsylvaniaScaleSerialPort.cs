/*
 * Owns one serial port opened at construction and polls it. Each pass writes the command, waits
 * for one line, parses it, routes it to one of three callbacks, then waits half a second. Connect,
 * Disconnect and ReadAsync share the port field, which becomes null on Dispose. The loop stops
 * when the port is missing or closed, and on timeout, disposal or cancellation. Other exceptions
 * go to ErrorReceived and polling continues.
 */
using Evrelin.Scale.External.Pennsylvania.Contracts;
using Evrelin.Scale.External.Pennsylvania.Extensions;
using Evrelin.Scale.External.Pennsylvania.Records;
using System.Globalization;
using System.IO.Ports;

namespace Evrelin.Scale.External.Pennsylvania.Implementations;

public class PennsylvaniaScaleSerialPort : IPennsylvaniaScaleSerialPort
{
    private string portName;
    private SerialPort? port;

    public PennsylvaniaScaleSerialPort(string portName)
    {
        this.portName = portName;
        // Opening in the constructor means a port that cannot be opened makes construction throw,
        // and the provider uses that to drop such names.
        Connect();
    }

    public async Task ReadAsync(string command, PennsylvaniaScaleReadingEvents events, CancellationToken cancellationToken)
    {
        while (!cancellationToken.IsCancellationRequested)
        {
            if (port is null or { IsOpen: false })
                break;

            try
            {
                port.WriteLine(command);

                // Read off the caller's thread, so that the token ends the wait and port probes run side by side
                var response = await Task.Run(port.ReadLine).WaitAsync(cancellationToken);

                // A reply that is neither a reading nor an error goes to MalformedReadingReceived.
                // The continue skips the 500 ms delay, so the next command is sent at once.
                if (!PennsylvaniaReadingResult.TryParse(response, CultureInfo.InvariantCulture, out var result) || result is null)
                {
                    events.MalformedReadingReceived?.Invoke(response);
                    continue;
                }

                if (result.Reading != null)
                    events.ReadingReceived?.Invoke(result.Reading.ToWeight());

                if (result.Error != null)
                    events.ErrorReceived?.Invoke(result.Error.ToException());
            }
            catch (TimeoutException)
            {
                break;
            }
            catch (ObjectDisposedException)
            {
                break;
            }
            catch (OperationCanceledException)
            {
                break;
            }
            catch (Exception ex)
            {
                events.ErrorReceived?.Invoke(ex);
            }

            await Task.Delay(500, cancellationToken);
        }
    }

    public void Dispose() => Disconnect();

    private void Connect()
    {
        Disconnect();

        var newPort = CreateNewPort();

        newPort.Open();

        port = newPort;
    }

    private void Disconnect()
    {
        SerialPort? oldPort = port;
        if (oldPort != null)
            ClosePort(oldPort);
        port = null;
    }

    private void ClosePort(SerialPort port)
    {
        if (port.IsOpen)
            port.Close();

        port.Dispose();
    }

    /// <summary>
    /// With a 300 baud link, a reply that takes longer than the 5-second read timeout raises
    /// TimeoutException, which ends ReadAsync instead of being reported.
    /// </summary>
    private SerialPort CreateNewPort() => new SerialPort
    {
        PortName = portName,

        // These settings are specific to the Dewalt scale

        BaudRate = 300,
        DataBits = 7,
        StopBits = StopBits.Two,
        Parity = Parity.Odd,
        Handshake = Handshake.RequestToSend,

        // These settings are generic serial port settings

        ReadTimeout = 5000,
        WriteTimeout = 5000,
        NewLine = "\r\n",
    };
}
