/*
 * Runs bash scripts supplied by IWifiScriptsProvider to connect to Wi-Fi, list networks, read the
 * current connection and check for an adapter. Each public method writes script text to temporary
 * files and runs one of them through /bin/bash, sometimes passing other scripts' paths as
 * arguments. It then parses the standard output lines and deletes the files. Output is read either
 * as a single marker line or as key=value lines picked apart by TryExtractNetworkDetail.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Mono.Unix;
using Evrelin.Scale.Network.Bash.Extensions;
using Evrelin.Scale.Network.Common.Contracts;
using Evrelin.Scale.Network.Common.Enums;
using Evrelin.Scale.Network.Common.Models;
using Evrelin.Scale.Network.Common.Records;
using Evrelin.Scale.Wifi.Common.Extensions;
using static Evrelin.Scale.Network.Bash.Constants;

namespace Evrelin.Scale.Network.RaspberryPi.Implementation;

public class BashNetworkConfigService : INetworkConfigService
{
    private readonly IWifiScriptsProvider wifiScriptsProvider;

    public BashNetworkConfigService(IWifiScriptsProvider wifiScriptsProvider)
    {
        this.wifiScriptsProvider = wifiScriptsProvider;
    }

    public async Task<bool> ConnectToWifiNetworkAsync(WifiNetwork network, string password)
    {
        // All three scripts are written before any check, so the finally block can delete every
        // path in the dictionary even if a lookup or the run fails.
        var tempFiles = ConnectToNetwork_CreateTempFiles();
        try
        {
            if (!tempFiles.TryGetValue(ScriptFilenames.AddNewWifi, out var addNewWifiTempFile))
            {
                return false;
            }
            if (!tempFiles.TryGetValue(ScriptFilenames.ClearWifiConfig, out var clearWifiConfigTempFile))
            {
                return false;
            }
            if (!tempFiles.TryGetValue(ScriptFilenames.AddNewWifiSafe, out var addNewWifiSafeTempFile))
            {
                return false;
            }

            // Only the two scripts whose paths are passed as arguments get the execute bit; the
            // script run here is opened by bash as its argument and needs only read access.
            SetExecuteFlag(addNewWifiTempFile);
            SetExecuteFlag(clearWifiConfigTempFile);

            // Positional order the outer script receives: interface, rescan time, add_new_wifi
            // path, clear_wifi_config path, SSID, then the password only when one is given, so an
            // open network gets five arguments.
            var connectToWifiNetworkArguments = new List<string>
            {
                DefaultNetworkInterface,
                DefaultWifiRescanTime,
                addNewWifiTempFile,
                clearWifiConfigTempFile,
                network.SSID,
            };
            if (!string.IsNullOrEmpty(password))
            {
                connectToWifiNetworkArguments.Add(password);
            }

            // Called directly rather than through TryExecuteFile, so a failure to start bash
            // propagates to the caller after the finally block cleans up.
            var result = ExecuteFile(addNewWifiSafeTempFile, connectToWifiNetworkArguments);
            if (result is null)
                return false;

            var lastLine = result.LastOrDefault();
            // Success depends only on the last non-empty output line being exactly "Done."; output
            // ending in "Done. " or no output at all gives false.
            return lastLine == SuccessfullyConnectedToNetworkOutput ? true : false;
        }
        finally
        {
            ConnectToNetwork_DeleteTempFiles(tempFiles.Values);
        }
    }

    public async Task<IEnumerable<WifiNetwork>> GetAvailableWifiNetworksAsync()
    {
        var getAvailableNetworksContents = wifiScriptsProvider.GetScriptContentsOfGetAvailableNetworksRaw();
        var tempFile = CreateScriptTempFile(getAvailableNetworksContents);

        // TryExecuteFile deletes the script in its finally block, so the following delete finds
        // nothing to remove.
        var result = TryExecuteFile(scriptPath: tempFile, parameters: new[] { DefaultNetworkInterface }, out _);
        DeleteScriptTempFile(tempFile);

        // Lines that ToRecord cannot map and networks with an empty SSID are dropped. Sorting by
        // SignalLevel descending before GroupBy makes First() keep the highest-level entry per
        // SSID, and GroupBy keeps the groups in that sorted order; e.g. Home at -40 and Home at
        // -70 leave only the -40 record.
        return result is null
            ? new List<WifiNetwork>()
            : result.Select(networkString => networkString.ToRecord())
                .Where(network => network is not null)
                    .Select(network => network)
                        .Where(network => !string.IsNullOrEmpty(network.SSID))
                            .OrderByDescending(network => network.SignalLevel)
                                .ToList()
                                    .GroupBy(p => p.SSID)
                                        .Select(g => g.First()).ToList();
    }

    public async Task<WiredOrWirelessNetwork> GetCurrentlyConnectedNetworkAsync()
    {
        var scriptContents = wifiScriptsProvider.GetScriptContentsOfGetCurrentNetworkSsid();
        var tempFile = CreateScriptTempFile(scriptContents);

        var scriptContentsForConnectivityType = wifiScriptsProvider.GetScriptContentsOfGetConnectivityType();
        var tempFileScriptForConnectivity = CreateScriptTempFile(scriptContentsForConnectivityType);

        var filesToCleanup = new List<string> { tempFile, tempFileScriptForConnectivity };

        // The connectivity-type script goes to the current-SSID script by path rather than being
        // run here, and it receives the execute bit below.
        var parameters = new[] { DefaultNetworkInterface, tempFileScriptForConnectivity };

        SetExecuteFlag(tempFileScriptForConnectivity);

        var result = TryExecuteFile(tempFile, parameters, out _);

        ConnectToNetwork_DeleteTempFiles(filesToCleanup);

        if (result is null)
        {
            return null;
        }

        // Each lookup scans all output lines and takes the first whose key matches exactly, e.g.
        // "type=ethernet" yields "ethernet"; any other type, or no type line, falls through to the
        // Wi-Fi fields.
        var connectivityType = result.Select(line => TryExtractNetworkDetail(line, NetworkDetailsKeys.Type)).Where(e => e is not null).FirstOrDefault();

        if (connectivityType is not null && connectivityType == NetworkConnectivityTypes.Ethernet)
        {
            return new WiredNetwork("Wired");
        }

        var bssid = result.Select(line => TryExtractNetworkDetail(line, NetworkDetailsKeys.Bssid)).Where(e => e is not null).FirstOrDefault();

        if (bssid is null) // not connected to anything
        {
            return null;
        }

        var frequency = result.Select(line => TryExtractNetworkDetail(line, NetworkDetailsKeys.Frequency)).Where(e => e is not null).FirstOrDefault();

        // Frequency is accepted as an integer in MHz or, failing that, a decimal scaled by 1000:
        // "2412" stays 2412 and "2.412" becomes 2412. A missing or unparsable value returns null.
        if (!int.TryParse(frequency, out var frequencyInMhz))
        {
            if (!double.TryParse(frequency, out var frequencyParsed))
            {
                return null;
            }

            frequencyInMhz = (int)(frequencyParsed * 1000);
        }

        var signalLevel = 0;

        var ssid = result.Select(line => TryExtractNetworkDetail(line, NetworkDetailsKeys.Ssid)).Where(e => e is not null).FirstOrDefault();
        // A BSSID without an SSID line still gives no usable connection and returns null.
        if (ssid is null)
        {
            return null;
        }

        var pairwiseCipher = result.Select(line => TryExtractNetworkDetail(line, WifiFlagsKeys.PairwiseCipher)).Where(e => e is not null).FirstOrDefault();
        var groupCipher = result.Select(line => TryExtractNetworkDetail(line, WifiFlagsKeys.GroupCipher)).Where(e => e is not null).FirstOrDefault();
        var keyManagement = result.Select(line => TryExtractNetworkDetail(line, WifiFlagsKeys.KeyManagement)).Where(e => e is not null).FirstOrDefault();
        var supports5Ghz = result.Select(line => TryExtractNetworkDetail(line, WifiFlagsKeys.Supports5Ghz)).Where(e => e is not null).FirstOrDefault();

        var flags = WifiFlags.NONE;

        return new WifiNetwork(bssid, frequencyInMhz, signalLevel, flags, ssid);
    }

    public Task<bool> GetWifiAdapterAvailabilityAsync()
    {
        var scriptContents = wifiScriptsProvider.GetScriptContentsOfHasWifiAdapter();
        var tempFile = CreateScriptTempFile(scriptContents);

        var result = TryExecuteFile(tempFile, Enumerable.Empty<string>(), out _);

        ConnectToNetwork_DeleteTempFiles(new List<string> { tempFile });

        // The output lines are rejoined and must equal "Yes" exactly, so extra lines or any other
        // text yield false, as does an exception during the run.
        return Task.FromResult(result is null ? false : string.Join(System.Environment.NewLine, result) == WifiAdapterAvailableOutput);
    }

    /// <summary>
    /// Matches "key=value" with the key taken lazily up to the first '=' and a non-empty value
    /// after it, so "ssid=Home=Net" gives key "ssid" and value "Home=Net". The value is returned
    /// only when the key equals detail under case-sensitive comparison; "ssid=" or a line without
    /// '=' gives null.
    /// </summary>
    private string? TryExtractNetworkDetail(string rawOutputLine, string detail)
    {
        var regex = new Regex("(?:^(?<Key>.+?)=)(?<Value>.+)", RegexOptions.IgnoreCase);
        var match = regex.Match(rawOutputLine);

        if (!match.Success)
        {
            return null;
        }

        if (!match.Groups.TryGetValue("Key", out var keyGroup))
        {
            return null;
        }
        if (!match.Groups.TryGetValue("Value", out var valueGroup))
        {
            return null;
        }

        var key = keyGroup.Value;
        var value = valueGroup.Value;

        if (key != detail)
        {
            return null;
        }

        return value;
    }

    /// <summary>
    /// Creates one temp file per connect script and keys the paths by the ScriptFilenames constants
    /// that ConnectToWifiNetworkAsync looks up.
    /// </summary>
    private IDictionary<string, string> ConnectToNetwork_CreateTempFiles()
    {
        var addNewWifiContents = wifiScriptsProvider.GetScriptContentsOfAddNewWifi();
        var clearWifiConfigContents = wifiScriptsProvider.GetScriptContentsOfClearWifiConfig();
        var addNewWifiSafeContents = wifiScriptsProvider.GetScriptContentsOfAddNewWifiSafe();

        var addNewWifiTempFile = CreateScriptTempFile(addNewWifiContents);
        var clearWifiConfigTempFile = CreateScriptTempFile(clearWifiConfigContents);
        var addNewWifiSafeTempFile = CreateScriptTempFile(addNewWifiSafeContents);

        return new Dictionary<string, string>
        {
            { ScriptFilenames.AddNewWifi, addNewWifiTempFile },
            { ScriptFilenames.ClearWifiConfig, clearWifiConfigTempFile },
            { ScriptFilenames.AddNewWifiSafe, addNewWifiSafeTempFile },
        };
    }

    /// <summary>
    /// Also handles cleanup for GetCurrentlyConnectedNetworkAsync and
    /// GetWifiAdapterAvailabilityAsync.
    /// </summary>
    private void ConnectToNetwork_DeleteTempFiles(IEnumerable<string> tempFiles)
    {
        foreach (var tempFile in tempFiles)
        {
            DeleteScriptTempFile(tempFile);
        }
    }

    private string CreateScriptTempFile(string scriptContents)
    {
        var tempPath = Path.GetTempPath();
        // Path.GetTempFileName creates an empty file and returns its full path, so Path.Combine
        // with that absolute second argument returns it unchanged.
        var tempFileName = Path.GetTempFileName();
        var tempFile = Path.Combine(tempPath, tempFileName);

        // Splitting on both '\r' and '\n' and rewriting with "\n" turns CRLF text into LF-only
        // lines, which bash needs, but it also drops blank lines.
        var lines = scriptContents.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        WriteAllLines(tempFile, lines, "\n");

        return tempFile;
    }

    /// <summary>
    /// Swallows every exception so cleanup cannot fail the caller; File.Delete on a missing file
    /// does nothing.
    /// </summary>
    private void DeleteScriptTempFile(string tempFile)
    {
        try
        {
            File.Delete(tempFile);
        }
        catch (Exception)
        { }
    }

    private void SetExecuteFlag(string filePath)
    {
        var unixFileInfo = new UnixFileInfo(filePath);
        // Sets mode 0744: the owner can read, write and execute, while group and others can only
        // read.
        unixFileInfo.FileAccessPermissions = FileAccessPermissions.UserExecute | FileAccessPermissions.UserRead | FileAccessPermissions.UserWrite | FileAccessPermissions.GroupRead | FileAccessPermissions.OtherRead;
        unixFileInfo.Refresh();
    }

    /// <summary>
    /// The separator follows every line, including the last, so the file ends with a newline.
    /// </summary>
    private void WriteAllLines(string filePath, IEnumerable<string> lines, string separator)
    {
        using (var writer = new StreamWriter(filePath))
        {
            foreach (var line in lines)
            {
                writer.Write(line);
                writer.Write(separator);
            }
        }
    }

    /// <summary>
    /// Turns any exception from running the script into a null result with the exception in error,
    /// and deletes the script file in every case.
    /// </summary>
    private IEnumerable<string> TryExecuteFile(string scriptPath, IEnumerable<string> parameters, out Exception error)
    {
        try
        {
            error = null;
            return ExecuteFile(scriptPath, parameters);
        }
        catch (Exception e)
        {
            error = e;
            return null;
        }
        finally
        {
            File.Delete(scriptPath);
        }
    }

    /// <summary>
    /// Runs bash with the script path as its first argument, followed by the parameters, and
    /// returns standard output split into non-empty lines; standard error is not redirected.
    /// </summary>
    private IEnumerable<string> ExecuteFile(string filename, IEnumerable<string> parameters)
    {
        var processStartInfo = new ProcessStartInfo()
        {
            FileName = "/bin/bash",
            UseShellExecute = false,
            RedirectStandardOutput = true,
            CreateNoWindow = true,
        };

        processStartInfo.ArgumentList.Add(filename.EscapeQuote());

        foreach (var parameter in parameters)
        {
            processStartInfo.ArgumentList.Add(parameter.EscapeQuote());
        }

        using (var proc = new Process { StartInfo = processStartInfo })
        {
            proc.Start();

            // Reading all of standard output before WaitForExit keeps the child from blocking on a
            // full pipe buffer; this call returns only once the script closes its output.
            var output = proc.StandardOutput.ReadToEnd();

            proc.WaitForExit();

            // Environment.NewLine is "\n" on Linux, and empty entries are removed, so a trailing
            // newline adds no empty last element.
            return output.Split(new[] { System.Environment.NewLine }, System.StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
