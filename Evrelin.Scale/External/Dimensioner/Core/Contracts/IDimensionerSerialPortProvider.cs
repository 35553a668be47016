/*
 * Contract for finding dimensioner ports. It can connect to a default or named port and list
 * supported serial devices. It checks a set of possibly null axes and returns any problem as a
 * nullable Exception.
 */
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Contracts
{
    public interface IDimensionerSerialPortProvider
    {
        Task<IDimensionerSerialPort> ConnectToDefaultDimensionerPortAsync(bool log = false);
        Task<IDimensionerSerialPort> ConnectToDimensionerPortAsync(string portName, bool log = false);
        Task<IEnumerable<SerialDevice>> ListSupportedDevices(bool log = false);

        Exception? ValidateAxes(IEnumerable<DimensionerAxis?> axes);
    }
}
