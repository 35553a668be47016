namespace Evrelin.Scale.Services.Implementation;

using System.Diagnostics;
using Evrelin.Scale.Common.Contracts;

/// <summary>
/// Mock service responsible for restarting and shutting off the app.
/// </summary>
public class MockPowerOffService : IDevicePowerOffService
{
    #region Public API

    /// <summary>
    /// Implements <see cref="IDevicePowerOffService.RestartAppAsync"/> by restarting the app using the <see cref="RestartProcess"/>.
    /// </summary>
    public Task RestartAppAsync()
    {
        RestartProcess(Process.GetCurrentProcess());
        return Task.CompletedTask;
    }

    /// <summary>
    /// Implements <see cref="IDevicePowerOffService.RestartDeviceAsync"/> by restarting the app using the <see cref="RestartProcess"/>.
    /// </summary>
    public Task RestartDeviceAsync()
    {
        RestartProcess(Process.GetCurrentProcess());
        return Task.CompletedTask;
    }

    /// <summary>
    /// Implements <see cref="IDevicePowerOffService.ShutdownAsync"/> by killing the app process.
    /// </summary>
    public Task ShutdownAsync()
    {
        Process.GetCurrentProcess().Kill();
        return Task.CompletedTask;
    }

    #endregion

    #region Internal API

    private static void RestartProcess(Process process)
    {
        // MainModule or its FileName can be null; then the process is only killed, not relaunched.
        var file = process.MainModule?.FileName;
        if (file is not null)
        {
            // Start the new instance before killing this one, since nothing after Kill runs; if
            // Start throws, Kill is skipped and the app keeps running.
            _ = Process.Start(file);
        }

        process.Kill();
    }

    #endregion
}
