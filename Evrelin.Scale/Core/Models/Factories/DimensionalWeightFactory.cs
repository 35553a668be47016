using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Factories;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Models.Factories;

/// <summary>
/// Provides factory methods for creating DimensionalWeight instances from measurement values and units.
/// </summary>
public static class DimensionalWeightFactory
{
	/// <summary>
	/// Creates a DimensionalWeight instance with the specified weight in pounds and dimensional factor.
	/// </summary>
	/// <param name="value">The weight value, specified in pounds.</param>
	/// <param name="dimensionalFactor">The dimensional factor to apply when calculating the dimensional weight.</param>
	/// <returns>A DimensionalWeight instance representing the specified weight in pounds and dimensional factor.</returns>
	public static DimensionalWeight Pounds(double value, DimensionalFactor dimensionalFactor) =>
		new(WeightFactory.In(value, WeightUnits.Pounds), dimensionalFactor);

	/// <summary>
	/// Creates a dimensional weight object with the specified value in kilograms and dimensional factor.
	/// </summary>
	/// <param name="value">The weight value, specified in kilograms.</param>
	/// <param name="dimensionalFactor">The dimensional factor to apply when calculating the dimensional weight.</param>
	/// <returns>A DimensionalWeight instance representing the specified weight in kilograms and dimensional factor.</returns>
	public static DimensionalWeight Kilograms(double value, DimensionalFactor dimensionalFactor) =>
		new(WeightFactory.In(value, WeightUnits.Kilograms), dimensionalFactor);

	/// <summary>
	/// Creates a new instance of DimensionalWeight using the specified weight value, unit, and dimensional factor.
	/// </summary>
	/// <param name="value">The weight value to use for the dimensional weight calculation.</param>
	/// <param name="unit">The unit of measurement for the weight value.</param>
	/// <param name="dimensionalFactor">The dimensional factor used in the calculation.</param>
	/// <returns>A DimensionalWeight instance representing the specified weight, unit, and dimensional factor.</returns>
	public static DimensionalWeight In(double value, WeightUnits unit, DimensionalFactor dimensionalFactor) =>
		new(WeightFactory.In(value, unit), dimensionalFactor);
	
	/// <summary>
	/// Creates a DimensionalWeight instance with zero weight value and the specified dimensional factor value and unit.
	/// </summary>
	/// <param name="dimensionalFactorValue">The dimensional factor containing the weight unit and dimensional factor value.</param>
	/// <returns>A DimensionalWeight instance with zero weight, in the specified dimensional factor unit and factor value.</returns>
	public static DimensionalWeight Empty(DimensionalFactorValue dimensionalFactorValue) =>
		new(Records.Weight.Zero.In(dimensionalFactorValue.Unit), dimensionalFactorValue.Factor);
}
