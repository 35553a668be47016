/*
 * Lists serial ports through the RJCP SerialPortStream library, turning each port's name and
 * description into a SerialDevice through the factory.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RJCP.IO.Ports;
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Records;
using Evrelin.Scale.External.Dimensioner.Core.Factories;


namespace Evrelin.Scale.External.Dimensioner.Windows.Implementations
{
    public class SerialPortStreamSerialDeviceEnumerationService : ISerialDeviceEnumerationService
    {
        public async Task<IEnumerable<SerialDevice>> ListSerialDevicesAsync()
        {
            // ToList takes the snapshot at call time, so callers get the ports present when the
            // method ran.
            return SerialPortStream.GetPortDescriptions().Select(d => SerialDeviceFactory.Create(d.Port, d.Description)).ToList();
        }
    }
}
