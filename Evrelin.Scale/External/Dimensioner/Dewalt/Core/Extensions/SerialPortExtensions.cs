using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Exceptions;
using System.Collections.Concurrent;
using System.IO.Ports;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Extensions;

public static class SerialPortExtensions
{
    // Attempts to read a line while recording/handling
    // certain exceptions and whether the serial port is open.
    public static string? TryReadLine(this SerialPort source, DimensionerAxis? axis, out Exception? exception)
    {
        try
        {
            if (source.IsOpen is false)
            {
                exception = null;
                return null;
            }

            var line = source.ReadLine();
            exception = null;
            return line;
        }
        // If the serial port gets closed its read line method is interrupted
        // with an Invalid Operation Exception.
        catch (InvalidOperationException ex)
        {
            exception = new DewaltLostException($"Lost connection to {axis} axis on port {source.PortName} due to invalid state.", ex);
            return null;
        }
        // If the serial port gets closed its read line method is interrupted
        // with an Operation Cancelled Exception.
        catch (OperationCanceledException ex)
        {
            exception = new DewaltLostException($"Lost connection to {axis} axis on port {source.PortName}.", ex);
            return null;
        }
        // Unsure of when this might happen.
        catch (IOException ex)
        {
            exception = new DewaltFellAsleepException($"Error while communicating with {axis} axis on port {source.PortName}. Possibly asleep.", ex);
            return null;
        }
        // Unknown errors.
        catch (Exception ex)
        {
            exception = ex;
            return null;
        }
    }
}
