/*
 * Holds mutable X, Y and Z values that all share one dimension unit.
 */
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Models;

public class Dimensions
{
	public DimensionUnits Unit { get; set; }

	public double X { get; set; }

	public double Y { get; set; }

	public double Z { get; set; }
}
