/*
 * Groups one reading's weight, dimensions, dimensional weight, dimensional factor and optional
 * package-detected flag.
 */
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.Records;

public record Measurements(
    Weight Weight,
    Dimensions Dimensions,
    DimensionalWeight DimensionalWeight,
    DimensionalFactorValue DimensionalFactorValue,
    bool? PackageDetected);
