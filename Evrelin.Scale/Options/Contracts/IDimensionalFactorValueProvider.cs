using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Options.Contracts;

public interface IDimensionalFactorValueProvider
{
    IEnumerable<DimensionalFactorValue> All { get; }

    DimensionalFactorValue TryFind(DimensionalFactor factor);
    DimensionalFactorValue? FindOrDefault(DimensionalFactor factor);
    DimensionalFactorValue FindOrThrow(DimensionalFactor factor);
}
