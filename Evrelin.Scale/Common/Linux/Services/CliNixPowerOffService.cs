using Evrelin.Scale.Common.Contracts;

namespace Evrelin.Scale.Common.Linux.Services;

public class CliNixPowerOffService : IDevicePowerOffService
{
    public Task RestartAppAsync()
    {
        System.Diagnostics.Process currentApp = System.Diagnostics.Process.GetCurrentProcess();
        var appFileName = currentApp.MainModule?.FileName;
        if (appFileName != null)
		{
			// It is important to sleep here to ensure the graceful transfer of the session
			// to the new (replacement) process.

			System.Diagnostics.Process.Start("lxterminal", ["-e", appFileName]);
			Thread.Sleep(3 * 1000);
		}
		currentApp.Kill();
		return Task.CompletedTask;
    }

    public Task RestartDeviceAsync()
    {
		System.Diagnostics.Process.Start("shutdown", "-r now");
		return Task.CompletedTask;
    }

    public Task ShutdownAsync()
    {
        System.Diagnostics.Process.Start("shutdown", "-h now");
		return Task.CompletedTask;
    }
}
