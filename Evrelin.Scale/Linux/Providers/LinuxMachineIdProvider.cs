/*
 * Builds a machine ID from hardware facts rather than a stored file: the DMI serial number, joined
 * by a hyphen to shell output listing disk UUIDs. The Obsolete attribute with true makes any
 * reference to this class a compile error. Manufacturer and model come from the same DMI lookups
 * as the file-based provider.
 */
using Evrelin.Scale.RaspberryPi.Providers;
using System;
using System.Diagnostics;

namespace Evrelin.Scale.Linux.Providers;

using Contracts;
using EvnoLia.Security.Cryptography.Extensions;

[Obsolete("Please use FileMachineIdProvider", true)]
public class LinuxMachineIdProvider : IMachineIdProvider
{
    readonly DmiMetaProvider dmiMetaProvider;

    public LinuxMachineIdProvider() 
    { 
        dmiMetaProvider = new DmiMetaProvider();

        // A null seed means one of the two parts came back null, and construction fails.
        MachineId = BuildMachineIdSeed() ?? throw new NotSupportedException("Could not fetch Linux system serial #. Required to determine 4D Scale Machine ID."); 
        MachineCrc = MachineId.Crc32MpegWithPadding();
        Manufacturer = FetchManufacturer() ?? "Unknown";
        Model = FetchProductName() ?? "Unknown";
    }

    public string MachineId { get; }
    public string MachineCrc { get; }
    public string Manufacturer { get; }
    public string Model { get; }

    private string? BuildMachineIdSeed()
    {
        var serial = FetchSerial();
        var diskUuid = FetchDiskUuid();

        // Only null is rejected; an empty serial or empty command output still produces a seed
        // such as "SERIAL-".
        if (serial == null)
            return null;

        if (diskUuid == null)
            return null;

        return string.Join("-", [serial, diskUuid]);
    }

    string? FetchSerial()
    {
        dmiMetaProvider.TryGetValue("Serial Number", out string? serial);
        return serial;
    }

    string? FetchManufacturer()
    {
        dmiMetaProvider.TryGetValue("Manufacturer", out var manufacturer);
        return manufacturer;
    }

    string? FetchProductName()
    {
        dmiMetaProvider.TryGetValue("Product Name", out var productName);
        return productName;
    }

    string? FetchDiskUuid()
    {
        // ls -t orders entries by modification time, -w 1 forces one name per line, and sed '1!p'
        // drops the first line; the returned text keeps its line breaks.
        var uuidResult = TryExecute("ls -tw 1 /dev/disk/by-uuid/ | sed -n '1!p'", out var error);
        return uuidResult;
    }

    string? TryExecute(string command, out Exception? error)
    {
        try
        {
            error = null;
            // Null comes back only if starting or reading the process throws; a failing shell
            // command still yields its standard output, which may be empty.
            return Execute(command);
        }
        catch (Exception ex)
        {
            error = ex;
            return null;
        }
    }

    string Execute(string command)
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
