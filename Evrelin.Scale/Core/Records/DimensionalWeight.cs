/*
 * Immutable record pairing a UnitsNet Weight with a DimensionalFactor.
 */
using Evrelin.Scale.Enums;

using UnitsNet;

namespace Evrelin.Scale.Core.Records;

public sealed record DimensionalWeight(Weight Weight, DimensionalFactor Factor);
