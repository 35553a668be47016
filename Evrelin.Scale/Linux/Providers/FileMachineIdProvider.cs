/*
 * Gives the device a stable identifier. On first run it writes a new GUID to a file under the
 * common application data folder. On later runs it returns that file's text unchanged, so the ID
 * lasts as long as the file does. The constructor resolves the ID, derives MachineCrc from it, and
 * reads manufacturer and model through DmiMetaProvider, falling back to "Unknown" when a lookup
 * yields null. Read and write failures surface from the constructor as NotSupportedException.
 */
using Evrelin.Scale.RaspberryPi.Providers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Evrelin.Scale.Linux.Providers;

using Contracts;
using EvnoLia.Security.Cryptography.Extensions;

public class FileMachineIdProvider : IMachineIdProvider
{
    readonly DmiMetaProvider dmiMetaProvider;
    readonly string appDataFolderName = "4DScale";
    readonly string machineIdFileName = ".machineId";

    public FileMachineIdProvider()
    {
        dmiMetaProvider = new DmiMetaProvider();

        MachineId = BuildMachineIdSeed();
        MachineCrc = MachineId.Crc32MpegWithPadding();
        Manufacturer = FetchManufacturer() ?? "Unknown";
        Model = FetchProductName() ?? "Unknown";
    }

    public string MachineId { get; }
    public string MachineCrc { get; }
    public string Manufacturer { get; }
    public string Model { get; }

    private string BuildMachineIdSeed()
    {
        // The three yielded segments combine into CommonApplicationData/4DScale/.machineId.
        var path = Path.Combine(BuildMachineIdFilePath().ToArray());
        // An existing file always wins, even if it is empty or edited; its text is returned
        // verbatim, whitespace included, and the CRC is computed over exactly that text.
        if (File.Exists(path))
            return FetchMachineId(path);

        var seed = BuildMachineId();

        PersistMachineId(seed, path);
        return seed;
    }

    private string FetchMachineId(string filePath)
    {
        try 
        { return File.ReadAllText(filePath); } 
        catch 
        { throw new NotSupportedException($"Machine ID file {filePath} could not be read!"); }
    }

    private IEnumerable<string> BuildMachineIdFilePath()
    {
        var commonApplicationData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        yield return commonApplicationData;
        yield return appDataFolderName;
        yield return machineIdFileName;
    }

    private string BuildMachineId()
    {
        return Guid.NewGuid().ToString();
    }

    private void PersistMachineId(string machineId, string filePath)
    {
        try
        {
            // GetDirectoryName returns null only for a root path; the throw lands in the catch
            // below and is rewrapped like any other I/O failure.
            var directory = Path.GetDirectoryName(filePath) ?? throw new NullReferenceException();
            // Creates the 4DScale folder on first run; this does nothing if the folder already
            // exists.
            Directory.CreateDirectory(directory);

            File.WriteAllText(filePath, machineId);
        }
        catch
        { throw new NotSupportedException($"Machine ID file {filePath} could not be written!"); }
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
}
