/*
 * Packs a weight, dimensions, dimensional weight, dimensional factor and optional package-detected
 * flag into one Measurements record, passing each through unchanged and unchecked.
 */
using Evrelin.Scale.Avalonia.Records;
using Evrelin.Scale.Core.Records;

namespace Evrelin.Scale.Avalonia.Factories {
    public static class MeasurementsFactory {
        public static Measurements Create(Weight weight, Dimensions dimensions, DimensionalWeight dimensionalWeight, DimensionalFactorValue dimensionalFactorValue, bool? packageDetected) {
            return new Measurements(weight, dimensions, dimensionalWeight, dimensionalFactorValue, packageDetected);
        }
    }
}
