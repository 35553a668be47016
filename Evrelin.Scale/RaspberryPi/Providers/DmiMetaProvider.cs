/*
 * Reads fields of the DMI "System Information" section. It runs dmidecode -t system through bash
 * and uses a regex to pull one "key: value" line out of the output. Every lookup starts a new
 * process; nothing is cached.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Evrelin.Scale.RaspberryPi.Providers;

public class DmiMetaProvider
{
    /// <summary>
    /// Returns the same value it writes to the out parameter, which is null when the command or the
    /// match fails.
    /// </summary>
    public string? TryGetValue(string key, out string? value)
    {
        value = FetchValueRegex(key);
        return value;
    }

    private string? FetchValueRegex(string key)
    {
        var cmdExecOperation = TryExecute($"dmidecode -t system", out var error);
        // If dmidecode is not found, bash reports that on standard error and returns empty
        // standard output, so the regex fails below and null comes from there rather than from
        // this branch.
        if (cmdExecOperation == null)
            return null;

        //System Information

        //    Manufacturer: ASUSTeK COMPUTER INC.
        //    Product Name: System Product Name
        //    Version: System Version
        //    Serial Number: Default string
        //    UUID: 00000000-0000-0000-0000-000000000000
        //    Wake-up Type: Power Switch
        //    SKU Number: Default string
        //    Family: To be filled by O.E.M.

        var regex = new Regex($@"System Information[\s\S]*?{key}: (?<Value>.+)[\s\S]*?");
        // The pattern lazily skips from "System Information" to the first "key: " and captures the
        // rest of that line, since . stops at a line break; with the sample above, key
        // "Manufacturer" yields "ASUSTeK COMPUTER INC.".
        var match = regex.Match(cmdExecOperation);

        if (!match.Success)
            return null;

        if (!match.Groups.TryGetValue("Value", out var group))
            return null;

        return group.Value;
    }

    private string? TryExecute(string command, out Exception? error)
    {
        try
        {
            error = null;
            return Execute(command);
        }
        catch (Exception ex)
        {
            error = ex;
            return null;
        }
    }

    private string Execute(string command)
    {
        var processInfo = new ProcessStartInfo
        {
            FileName = "/bin/bash",
            Arguments = $"-c \"{command}\"",
            UseShellExecute = false,
            RedirectStandardOutput = true,
            CreateNoWindow = true
        };

        using var process = new Process { StartInfo = processInfo };
        process.Start();
        process.WaitForExit();

        string result = process.StandardOutput.ReadToEnd();
        return result;
    }
}
