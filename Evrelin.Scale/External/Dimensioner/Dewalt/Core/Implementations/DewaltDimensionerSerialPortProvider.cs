/*
 * Opens Dewalt dimensioner ports for the shared provider base, turning any exception thrown while
 * opening into a logged error and a null port.
 */
using Microsoft.Extensions.Logging;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Implementations;
using System;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Implementations;

public class DewaltDimensionerSerialPortProvider(ISerialDeviceEnumerationService serialDeviceEnumerationService,
    ILogger logger)
    : DimensionerSerialPortProviderBase(serialDeviceEnumerationService, logger)
{
    protected override IDimensionerSerialPort? TryOpenDimensionerPort(string portName, bool log)
    {
        try
        {
            // The constructor connects at once, opening the port and reading its axis from the CTS
            // and DSR lines, so opening failures surface here.
            return new DewaltDimensionerSerialPort(portName, log);
        }
        catch (Exception ex) // Unknown catchable exception.
        {
            logger.LogError($"Could not open dimensioner port {portName}: {ex.Message}");
            return null;
        }
    }
}
