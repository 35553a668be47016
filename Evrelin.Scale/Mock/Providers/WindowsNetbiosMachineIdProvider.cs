/*
 * Supplies a mock machine identity: the machine name prefixed with "Mock-" (e.g. "LAB01" becomes
 * "Mock-LAB01"), a checksum of that id, "Windows" as the manufacturer and the OS version string as
 * the model.
 */
using System;
using Evrelin.Scale.Contracts;
using EvnoLia.Security.Cryptography.Extensions;

namespace Evrelin.Scale.Mock.Providers;

public class WindowsNetbiosMachineIdProvider : IMachineIdProvider
{
    public WindowsNetbiosMachineIdProvider()
    {
        // The fallback id applies only when the machine name comes back null.
        MachineId = this.FetchMachineName() ?? "Mock-Netbios-Unknown";
        MachineCrc = MachineId.Crc32MpegWithPadding();
        Manufacturer = "Windows";
        Model = Environment.OSVersion.VersionString ?? "Unknown";
    }

    public string MachineId { get; }
    public string MachineCrc { get; }
    public string Manufacturer { get; }
    public string Model { get; }

    private string FetchMachineName()
    {
        var name = Environment.MachineName;
        return name is null
            ? null
            : $"Mock-{name}";
    }
}
