/*
 * Builds JRT dimensioner ports for the shared provider base. Any exception from the constructor,
 * which connects at once, is logged with the port name and turned into a null result.
 */
using Microsoft.Extensions.Logging;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Implementations;

namespace Evrelin.Scale.External.Dimensioner.Jrt.Core.Implementations;

public class JrtDimensionerSerialPortProvider : DimensionerSerialPortProviderBase
{
    public JrtDimensionerSerialPortProvider(
        ISerialDeviceEnumerationService serialDeviceEnumerationService,
        ILogger logger)
        : base(serialDeviceEnumerationService, logger)
    {
    }

    protected override IDimensionerSerialPort? TryOpenDimensionerPort(string portName, bool log)
    {
        try
        {
            return new JrtDimensionerSerialPort(portName, log);
        }
        catch (Exception ex)
        {
            logger.LogError($"Could not open dimensioner port {portName}: {ex.Message}");
            return null;
        }
    }
}
