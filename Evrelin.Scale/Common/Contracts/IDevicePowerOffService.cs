/*
 * Contract for restarting the app, restarting the device, or shutting it down.
 */
using System.Threading.Tasks;

namespace Evrelin.Scale.Common.Contracts;

public interface IDevicePowerOffService
{
    Task RestartAppAsync();
    Task RestartDeviceAsync();
    Task ShutdownAsync();
}
