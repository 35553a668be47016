using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Factories;

/// <summary>
/// Each method passes the unit first, then x, y and z. DistanceFactory takes the value before the
/// unit, so check the argument order when switching between them.
/// </summary>
public static class DimensionsFactory
{
	/// <summary>
	/// Creates a Dimensions instance with values specified in centimeters.
	/// </summary>
	/// <param name="x">The value for the X dimension in centimeters.</param>
	/// <param name="y">The value for the Y dimension in centimeters.</param>
	/// <param name="z">The value for the Z dimension in centimeters.</param>
	/// <returns>A Dimensions instance with the specified X, Y, and Z values in centimeters.</returns>
	public static Dimensions Centimeters(double x, double y, double z) =>
		new(DimensionUnits.Centimeters, x, y, z);
	
	/// <summary>
	/// Creates a Dimensions instance with the specified values in inches.
	/// </summary>
	/// <param name="x">The value for the X dimension, expressed in inches.</param>
	/// <param name="y">The value for the Y dimension, expressed in inches.</param>
	/// <param name="z">The value for the Z dimension, expressed in inches.</param>
	/// <returns>A Dimensions instance with the specified X, Y, and Z values in inches.</returns>
	public static Dimensions Inches(double x, double y, double z) =>
		new(DimensionUnits.Inches, x, y, z);

	/// <summary>
	/// Creates a new Dimensions instance using the specified X, Y, and Z values and the given dimension unit.
	/// </summary>
	/// <param name="x">The value for the X dimension.</param>
	/// <param name="y">The value for the Y dimension.</param>
	/// <param name="z">The value for the Z dimension.</param>
	/// <param name="unit">The unit of measurement for the dimensions.</param>
	/// <returns>A Dimensions instance with the specified X, Y, Z values and unit.</returns>
	public static Dimensions In(double x, double y, double z, DimensionUnits unit) =>
		new(unit, x, y, z);

	/// <summary>
	/// Creates a new <see cref="Dimensions"/> instance using the specified distances for X, Y, and Z, all converted to
	/// the unit of the X distance.
	/// </summary>
	/// <param name="x">The distance along the X axis. Determines the unit for all dimensions.</param>
	/// <param name="y">The distance along the Y axis. Converted to the unit of the X distance.</param>
	/// <param name="z">The distance along the Z axis. Converted to the unit of the X distance.</param>
	/// <returns>A <see cref="Dimensions"/> object containing the X, Y, and Z values expressed in the unit of the X distance.</returns>
	public static Dimensions From(Distance x, Distance y, Distance z)
	{
		// The X distance alone fixes the result unit. With X in inches and Y in centimeters, all
		// three values come back in inches.
		DimensionUnits unit = x.Unit;

		// X goes through the same conversion as Y and Z, so all three values are read the same
		// way.
		var xInUnit = x.In(unit);
		var yInUnit = y.In(unit);
		var zInUnit = z.In(unit);
		
		// Only the bare numbers are kept. They are valid only together with the unit captured from
		// X.
		return new Dimensions(unit, xInUnit.Value, yInUnit.Value, zInUnit.Value);
	}
}
