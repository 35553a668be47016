/*
 * Builds a serial device record from a port name and its description text.
 */
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Factories;

public static class SerialDeviceFactory
{
    public static SerialDevice Create(string portName, string description)
    {
        return new SerialDevice(portName, description);
    }
}
