/*
 * Windows version that acts only on the app's own process. A restart relaunches the executable and
 * kills the current process, a device restart does exactly the same, and shutdown only kills the
 * process.
 */
using Evrelin.Scale.Common.Contracts;

namespace Evrelin.Scale.Common.Windows.Services;

public class CliWinPowerOffService : IDevicePowerOffService
{
    public Task RestartAppAsync()
    {
        System.Diagnostics.Process currentApp = System.Diagnostics.Process.GetCurrentProcess();
        var appFileName = currentApp.MainModule?.FileName;
		if (appFileName != null)
		{
			System.Diagnostics.Process.Start(appFileName);
		}
		currentApp.Kill();
		return Task.CompletedTask;
    }

    public Task RestartDeviceAsync()
    {
        return RestartAppAsync();
    }

    public Task ShutdownAsync()
    {
		System.Diagnostics.Process.GetCurrentProcess().Kill();
		return Task.CompletedTask;
    }
}
