/*
 * Lists serial devices by writing an embedded bash script resource to a temporary file, making it
 * executable, running it with /bin/bash and turning each non-empty output line into a
 * SerialDevice. The temporary file is deleted after the run even if execution throws, and output
 * lines that ToSerialDevice maps to null are dropped.
 */
using Evrelin.Scale.External.Dimensioner.Core.Contracts;
using Evrelin.Scale.External.Dimensioner.Core.Exceptions;
using Evrelin.Scale.External.Dimensioner.Core.Extensions;

using System.Diagnostics;

namespace Evrelin.Scale.External.Dimensioner.RaspberryPi.Implementations;

public class BashSerialDeviceEnumerationService : ISerialDeviceEnumerationService
{
    public async Task<IEnumerable<Core.Records.SerialDevice>> ListSerialDevicesAsync()
    {
        var bashFilepath = CreateScriptTempFile(Resources.list_serial_devices_descriptions);

        // chmod 744
        SetExecuteFlag(bashFilepath);

        IEnumerable<string> results;

        try
        {
            results = ExecuteFile(bashFilepath);
        }
        finally
        {
            // Runs in finally so the temporary script is removed whether or not the process run
            // throws.
            File.Delete(bashFilepath);
        }

        if (results is null)
            throw new EmptyBashOutputException("Could not list serial devices.");

        // The second Select only strips nullability after the Where, and ToList materializes the
        // result.
        return results
            .Select((serialDeviceString) => serialDeviceString.ToSerialDevice())
            .Where((device) => device != null)
            .Select((device) => device!)
            .ToList();
    }

    private string CreateScriptTempFile(string scriptContents)
    {
        var tempPath = Path.GetTempPath();
        // GetTempFileName already returns a full path, so Path.Combine yields it unchanged.
        var tempFilename = Path.GetTempFileName();
        var filepath = Path.Combine(tempPath, tempFilename);
        // Splitting on both '\r' and '\n' with RemoveEmptyEntries turns "a\r\nb" into ["a","b"]
        // and also drops blank lines, so the script is rewritten with Unix line endings only.
        var lines = scriptContents.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries);
        WriteAllLines(filepath, lines, "\n");
        return filepath;
    }

    private void WriteAllLines(string filePath, IEnumerable<string> lines, string separator)
    {
        using var writer = new StreamWriter(filePath);
        foreach (var line in lines)
        {
            writer.Write(line);
            writer.Write(separator);
        }
    }

    private void SetExecuteFlag(string filePath)
    {
        var fileInfo = new Mono.Unix.UnixFileInfo(filePath);
        fileInfo.FileAccessPermissions = Mono.Unix.FileAccessPermissions.UserReadWriteExecute | Mono.Unix.FileAccessPermissions.GroupRead | Mono.Unix.FileAccessPermissions.OtherRead;
        fileInfo.Refresh();
    }

    private IEnumerable<string> ExecuteFile(string filename)
    {
        var processPath = "/bin/bash";
        var processInfo = new ProcessStartInfo()
        {
            FileName = processPath,
            UseShellExecute = false,
            RedirectStandardOutput = true,
            CreateNoWindow = true
        };

        processInfo.ArgumentList.Add(filename);

        using var process = new Process();
        process.StartInfo = processInfo;

        process.Start();

        process.WaitForExit();


        // On Linux Environment.NewLine is "\n", so each non-empty stdout line becomes one entry.
        return process.StandardOutput.ReadToEnd().Split([Environment.NewLine], StringSplitOptions.RemoveEmptyEntries);
    }
}
