/*
 * Record pairing a DimensionalFactor with an integer value, weight unit and formula.
 */
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Records;

public sealed record DimensionalFactorValue(DimensionalFactor Factor, int Value, WeightUnits Unit, DimensionalFactorFormula Formula);
