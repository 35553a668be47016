/*
 * Supplies five fixed sample device lines, parsed with ToSerialDevice and returned as devices,
 * with any line that fails to parse dropped.
 */
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Extensions;
using Evrelin.Scale.External.Dimensioner.Core.Records;

namespace Evrelin.Scale.External.Dimensioner.Core.Implementations;

public class MockSerialDeviceEnumerationService : ISerialDeviceEnumerationService
{
    public async Task<IEnumerable<SerialDevice>> ListSerialDevicesAsync()
    {
        // Every sample contains PL2303 or CP210x, so all five pass OnlySupportedDevices; for
        // example, the Cygnal line parses to port /dev/ttyUSB3.
        var parsedDevices = new List<string>
        {
            "/dev/ttyUSB0 Prolific Technology, Inc. PL2303 Serial Port / Mobile Action MA-8910P",
            "/dev/ttyUSB1 Silicon Labs CP210x UART Bridge",
            "/dev/ttyUSB2 Prolific Technology, Inc. PL2303 Serial Port",
            "/dev/ttyUSB3 Cygnal Integrated Products, Inc. CP2102/CP2109 UART Bridge Controller [CP210x family]",
            "/dev/ttyUSB4 Silicon Labs CP210x USB to UART Bridge"
        }.Select(x => x.ToSerialDevice());

        //Filter out any nulls
        //Need this as ToSerialDevice only returns SerialDevice as nullable!
        var devices = parsedDevices.Where(device => device != null).Select(device => device!);

        return devices.ToList();
    }
}
