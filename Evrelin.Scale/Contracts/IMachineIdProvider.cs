/*
 * Exposes a machine identifier, its CRC string, and the manufacturer and model.
 */
namespace Evrelin.Scale.Contracts;

public interface IMachineIdProvider
{
    string MachineId { get; }
    string MachineCrc { get; }

    string Manufacturer { get; }
    string Model { get; }
}
