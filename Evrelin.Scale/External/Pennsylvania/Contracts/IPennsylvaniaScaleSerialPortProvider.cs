/*
 * Turns candidate port names into opened ports that answered a probe command.
 */
namespace Evrelin.Scale.External.Pennsylvania.Contracts;

public interface IPennsylvaniaScaleSerialPortProvider
{
    Task<IEnumerable<IPennsylvaniaScaleSerialPort>> ListSupportedDevicesAsync(IEnumerable<string> portNames, CancellationToken cancellationToken);
}
