using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Factories;

/// <summary>
/// Provides factory methods for creating instances of the <see cref="Weight"/> record with different unit specifications.
/// </summary>
public static class WeightFactory
{
	/// <summary>
	/// Creates a Weight instance representing the specified value in kilograms.
	/// </summary>
	/// <param name="value">The weight value, specified in kilograms.</param>
	/// <returns>A Weight instance with the specified value and unit set to WeightUnits.Kilograms.</returns>
	public static Weight Kilograms(double value) => new(WeightUnits.Kilograms, value);

	/// <summary>
	/// Creates a Weight instance representing the specified value in grams.
	/// </summary>
	/// <param name="value">The weight value, specified in grams.</param>
	/// <returns>A Weight instance with the specified value and unit set to WeightUnits.Grams.</returns>
	public static Weight Grams(double value) => new(WeightUnits.Grams, value);

	/// <summary>
	/// Creates a Weight instance representing the specified value in pounds.
	/// </summary>
	/// <param name="value">The weight value, specified in pounds.</param>
	/// <returns>A Weight instance with the specified value and unit set to WeightUnits.Pounds.</returns>
	public static Weight Pounds(double value) => new(WeightUnits.Pounds, value);

	/// <summary>
	/// Creates a Weight instance representing the specified value in ounces.
	/// </summary>
	/// <param name="value">The weight value, specified in ounces.</param>
	/// <returns>A Weight instance with the specified value and unit set to WeightUnits.Ounces.</returns>
	public static Weight Ounces(double value) => new(WeightUnits.Ounces, value);

	/// <summary>
	/// Creates a new Weight instance using the specified value and unit of measurement.
	/// </summary>
	/// <param name="value">The numeric value representing the weight.</param>
	/// <param name="unit">The unit of measurement to associate with the specified value.</param>
	/// <returns>A Weight instance representing the specified value and unit.</returns>
	public static Weight In(double value, WeightUnits unit) => new(unit, value);
}
