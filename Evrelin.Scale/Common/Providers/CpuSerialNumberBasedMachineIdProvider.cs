/*
 * Builds a machine identity from /proc/cpuinfo, all fixed at construction. Serial becomes
 * MachineId, and MachineCrc is computed from it. The Model field fills Manufacturer, and Hardware
 * plus Revision fill Model. Each field lookup rereads the file, so construction reads it four
 * times.
 */
using EvnoLia.Security.Cryptography.Extensions;
using Evrelin.Scale.Contracts;

namespace Evrelin.Scale.Common.Providers;

public class CpuSerialNumberBasedMachineIdProvider : IMachineIdProvider
{
    public CpuSerialNumberBasedMachineIdProvider()
    {
        // This must be assigned first, because every Fetch method below reads through it.
        this.cpuMetaProvider = new CpuMetaProvider();

        // Construction throws NotSupportedException when cpuinfo has no non-empty Serial line.
        this.MachineId = FetchRaspberryPiSerial() ?? throw new NotSupportedException("Could not fetch Raspberry Pi CPU serial #. Required to determine 4D Scale Machine ID.");
        this.MachineCrc = this.MachineId.Crc32MpegWithPadding();

        // Resolve Manufacturer and Model:
        this.Manufacturer = FetchRaspberryPiModel() ?? "Unknown";
        this.Model = FetchRaspberryPiRevision() ?? "Unknown";
    }

    private readonly CpuMetaProvider cpuMetaProvider;

    public string MachineId { get; }

    public string MachineCrc { get; }

    public string Manufacturer { get; }

    public string Model { get; }

    private string? FetchRaspberryPiSerial()
    {
        this.cpuMetaProvider.TryGetValue("Serial", out var serial);

        return serial;
    }

    private string? FetchRaspberryPiModel()
    {
        this.cpuMetaProvider.TryGetValue("Model", out var model);

        return model;
    }

    private string? FetchRaspberryPiRevision()
    {
        this.cpuMetaProvider.TryGetValue("Hardware", out var hardware);
        this.cpuMetaProvider.TryGetValue("Revision", out var revision);

        // Upper-cases and joins whichever parts are present: Hardware 'x1' with Revision 'r2'
        // gives 'X1 R2', and with only Revision the result is just 'R2'.
        var revisionParts = new[] { hardware?.ToUpper(), revision?.ToUpper() }
            .Where(part => !string.IsNullOrWhiteSpace(part))
            .ToArray();

		if (!revisionParts.Any())
		{
			return null;
		}
		
        var revisionText = string.Join(' ', revisionParts);
        return revisionText;
    }
}
