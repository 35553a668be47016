/*
 * Holds a mutable weight value paired with its unit, with no conversion logic.
 */
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Models;

public class Weight
{
	public WeightUnits Unit { get; set; }

	public double Value { get; set; }
}
