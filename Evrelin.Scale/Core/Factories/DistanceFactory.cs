using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Factories;

/// <summary>
/// Distance takes the value before the unit, unlike Dimensions and Weight. The named helpers avoid
/// swapping the two.
/// </summary>
public static class DistanceFactory
{
	/// <summary>
	/// Creates a Distance instance representing the specified value in centimeters.
	/// </summary>
	/// <param name="value">The value, in centimeters, to use when creating the Distance instance.</param>
	/// <returns>A Distance instance with the specified centimeter value and unit set to Centimeters.</returns>
	public static Distance Centimeters(double value) =>
		new(value, DimensionUnits.Centimeters);

	/// <summary>
	/// Creates a new Distance instance representing the specified value in inches.
	/// </summary>
	/// <param name="value">The numeric value to represent, measured in inches.</param>
	/// <returns>A Distance instance with the specified value and DimensionUnits.Inches as the unit.</returns>
	public static Distance Inches(double value) =>
		new(value, DimensionUnits.Inches);

	/// <summary>
	/// Creates a new Distance instance using the specified value and dimension unit.
	/// </summary>
	/// <param name="value">The numeric value to represent as a distance.</param>
	/// <param name="unit">The dimension unit that defines the measurement system for this value.</param>
	/// <returns>A Distance instance representing the provided value in the specified unit.</returns>
	public static Distance In(double value, DimensionUnits unit) =>
		new(value, unit);
}
