using Evrelin.Scale.Avalonia.Models;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.Mapping;

public interface IDataContextMapper
{
    MachineIdDataContext MapMachineId(string id, string crc);
    WeightDataContext MapWeight(Weight source, bool normalize);
    DimensionsDataContext MapDimensions(Dimensions source, bool normalizeReadings);
}
