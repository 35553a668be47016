/*
 * Restarts and shuts down on Linux by launching processes. The app relaunches its own executable,
 * and the device is handled through the shutdown command.
 */
using Evrelin.Scale.Common.Contracts;

namespace Evrelin.Scale.Common.Linux.Services;

public class GuiNixPowerOffService : IDevicePowerOffService
{
    public Task RestartAppAsync()
    {
        System.Diagnostics.Process currentApp = System.Diagnostics.Process.GetCurrentProcess();
        // When the main module's path is unavailable, no replacement is started, but the current
        // process is still killed.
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
		// Each task completes once the command has been started, not when it finishes.
		System.Diagnostics.Process.Start("shutdown", "-r now");
		return Task.CompletedTask;
    }

    public Task ShutdownAsync()
    {
        System.Diagnostics.Process.Start("shutdown", "-h now");
		return Task.CompletedTask;
    }
}
