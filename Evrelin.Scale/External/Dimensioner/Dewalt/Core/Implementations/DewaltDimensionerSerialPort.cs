using Evrelin.Scale.Common.Helpers;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Extensions;
using Evrelin.Scale.External.Dimensioner.Core.Records;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Extensions;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Records;
using System;
using System.Globalization;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Implementations;

public sealed class DewaltDimensionerSerialPort : IDimensionerSerialPort
{
    public string PortName { get; }
    public bool EnableLogging { get; private set; }
    public DimensionerAxis? Axis { get; private set; }

    private SerialPort? port;

    public DewaltDimensionerSerialPort(string portName, bool log = false)
    {
        PortName = portName;
        EnableLogging = log;
        Connect();
    }

    public void Connect()
    {
        Disconnect();

        var p = CreateNewPort();
        port = p;

        Axis = DetermineAxis(p);
    }

    public void Disconnect()
    {
        if (port is { } p)
        {
            PowerOff(p);
            ClosePort(p);
        }

        port = null;
        Axis = null;
    }

    public void EnsurePortOpen() => port?.EnsureOpened();

    public async Task StartContinuousReadingAsync()
    {
        if (port is not { } p) return;

        p.EnsureOpened();

        PowerOff(p); // Ensures a fresh boot.
        await Task.Delay(1000);
        PowerOn(p);
        await ShortPressAsync(p); // Enables continuous reading.
        await Task.Delay(1000);
        await LongPressAsync(p); // Increases resolution to thousandths of an inch.
    }

    public void Dispose()
    {
        Disconnect();
        GC.SuppressFinalize(this);
    }

    public Task ReadAsync(Distance readingOffset,
        DimensionerReadingEvents events,
        CancellationTokenSource portCancellationTokenSource)
    {
        while (portCancellationTokenSource.IsCancellationRequested is false)
        {
            if (port is null // Port has been disposed/closed.
                || port.IsOpen is false) break;

            // Attempts to read a line but will catch and return
            // certain errors, e.g. if the serial port has been unexpectedly closed.
            var line = port.TryReadLine(Axis, out var ex);

            // If an error was caught, send it to the dimensioner
            // manager via the cancellation token and continue the loop.
            if (ex is not null && ex is not TimeoutException)
                events.ErrorReceived?.Invoke(ex, portCancellationTokenSource);
            // No error was caught but the received line was not parsed/null.
            else if (line is null)
            {
                continue;
            }
            // No error was caught and a result was parsed.
            else if (DewaltReadingResult.TryParse(line, CultureInfo.InvariantCulture, out var result) is false
                || result is null)
            {
                // The line received from the scanner is malformed.
                events.MalformedReadingReceived?.Invoke(Axis, line);
                continue;
            }
            // Readings successfully parsed at this point.
            else
            {
                // If there was an error with the parsed reading/from the device.
                if (result.Error is not null)
                {
                    events.ErrorReceived?.Invoke(result.Error.ToException(), portCancellationTokenSource);
                }

                // If there was a reading with the parsed reading/from the device.
                if (result.Reading is not null)
                {
                    events.ReadingReceived?.Invoke(Axis, result.Reading.ToDistance() - readingOffset);
                }
            }
        }

        return Task.CompletedTask;

    }

    private void ClosePort(SerialPort port)
    {
        var useClose = OperatingSystemHelper.OperatingSystem is not KnownOperatingSystem.Windows;
        port.EnsureClosed(useClose);

        // Close method returns the port to its default state
        // so only dispose if using the windows-way of closing.
        if (useClose) return;
        port.Dispose();
    }

    private SerialPort CreateNewPort() => new()
    {
        PortName = PortName,
        BaudRate = 115200,
        DataBits = 8,
        StopBits = StopBits.One,
        Parity = Parity.None,
        Handshake = Handshake.None,
        ReadTimeout = 5000, // Will throw an exception if anything larger than 5000.
        WriteTimeout = 5000, // Will throw an exception if anything larger than 5000.
    };

    private DimensionerAxis? DetermineAxis(SerialPort port)
    {
        port.EnsureOpened();
        var cts = port.CtsHolding;
        var dsr = port.DsrHolding;

        // The truth table is mixed on the Dewalt "-22" labelled devices.
        // Only the "-20" devices will follow it reliably.
        return (cts, dsr) switch
        {
            (true, false) => DimensionerAxis.X,
            (false, true) => DimensionerAxis.Y,
            (true, true) => DimensionerAxis.Z,
            _ => null
        };
    }

    // Unsure if it actually sleeps the device
    // but it seems to be the only condition
    // to determine the axis...
    private void PowerOff(SerialPort port)
    {
        port.EnsureOpened();
        port.DtrEnable = true;
        port.RtsEnable = true;
    }

    // Simulates a power on
    private void PowerOn(SerialPort port)
    {
        port.EnsureOpened();
        port.DtrEnable = false;
    }

    // Simulates a short battery press which
    // unpauses the scanner.
    private async Task ShortPressAsync(SerialPort port)
    {
        var duration = TimeSpan.FromMilliseconds(value: 500);
        await ReadingButtonPressAsync(port, duration);
    }

    // Simulates a long battery press which,
    // if the Dewalt device has "-20" in its name
    // it switches it to thousandths of an inch
    // resolution and pauses it.
    private async Task LongPressAsync(SerialPort port)
    {
        var duration = TimeSpan.FromMilliseconds(value: 3000);
        await ReadingButtonPressAsync(port, duration);
    }

    private async Task ReadingButtonPressAsync(SerialPort port, TimeSpan duration)
    {
        port.EnsureOpened();
        port.RtsEnable = false;
        await Task.Delay(duration);
        port.RtsEnable = true;
    }
}
