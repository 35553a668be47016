using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Options;

public class DimensionalFactorOptionsSection
{
    public required int Value { get; set; }
    public required WeightUnits WeightUnit { get; set; }
    public required DimensionalFactorFormula Formula { get; set; }
}
