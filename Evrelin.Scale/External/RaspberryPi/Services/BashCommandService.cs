using System.ComponentModel;
using System.Diagnostics;

using EvnoLia.Results;

using Evrelin.Scale.External.RaspberryPi.Contracts;

namespace Evrelin.Scale.External.RaspberryPi.Services;

public sealed class BashCommandService : IBashCommandService
{
    public Result<string> TryRun(string command)
    {
        var startInfo = new ProcessStartInfo("/bin/bash")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            CreateNoWindow = true,
        };

        startInfo.ArgumentList.Add("-c");
        startInfo.ArgumentList.Add(command);

        try
        {
            using var process = Process.Start(startInfo)!;

            var errorTask = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            var error = errorTask.GetAwaiter().GetResult();

            return process.ExitCode == 0
                ? ResultFactory.Success(output)
                : ResultFactory.Error<string>($"'{command}' exited with code {process.ExitCode}: {error.Trim()}", nameof(BashCommandService));
        }
        catch (Exception exception) when (exception is Win32Exception or InvalidOperationException)
        {
            return ResultFactory.Error<string>($"Running '{command}' failed: {exception.Message}", nameof(BashCommandService));
        }
    }
}
