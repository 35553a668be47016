using System;
using Evrelin.Scale.Core.Extensions;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Records;

/// <summary>
/// Represents a weight measurement with a unit and value.
/// </summary>
/// <param name="Unit">The unit of weight measurement.</param>
/// <param name="Value">The numeric value of the weight.</param>
public sealed record Weight(WeightUnits Unit, double Value)
{
	/// <summary>
	/// Represents zero weight in grams.
	/// </summary>
	public static readonly Weight Zero = new(WeightUnits.Grams, 0);

	/// <summary>
	/// Returns a string representation of the weight.
	/// </summary>
	public override string ToString()
	{
		return Format();
	}

	/// <summary>
	/// Formats the weight value with the unit.
	/// </summary>
	public string Format()
	{
		// The value is right-aligned to width 7 in the current culture. 12.5 kilograms prints as "
		// 12.500" plus the unit.
		return $"{Value,7:N3} {Unit.FormatValue()}";
	}

	/// <summary>
	/// Formats the weight value with the unit.
	/// </summary>
	public string FormatLessPrecise()
	{
		if (Unit is WeightUnits.Grams or WeightUnits.Ounces)
		{
			// Floor rounds toward negative infinity, so 2.9 g shows "2" and -0.5 g shows "-1".
			return $"{Math.Floor(Value),7:N0} {Unit.FormatValue()}";
		}

		// At one unit or more, one decimal is shown. Below one, three are kept, so 0.25 kg reads
		// "0.250".
		if (Math.Abs(Value) >= 1.0)
		{
			return $"{Value,7:N1} {Unit.FormatValue()}";
		}

		return $"{Value,7:N3} {Unit.FormatValue()}";
	}

	/// <summary>
	/// Formats the value of the weight without the unit.
	/// </summary>
	public string FormatValueComponent(bool normalize = true)
	{
		if (normalize)
		{
			// Grams and ounces should be as a whole integer.
			if (Unit == WeightUnits.Grams || Unit == WeightUnits.Ounces)
			{
				// Floor drops the fraction without rounding, so 12.9 oz gives "12".
				return $"{Math.Floor(Value):N0}";
			}
		}

		// If the value does not have a fractional part, return the value as a whole number.
		if (Value.FractionalPartIsZero())
		{
			// N0 adds culture group separators, so 1500 can read "1,500".
			return $"{Value:N0}";
		}

		if (Math.Abs(Value) >= 1.0)
		{
			return $"{Value:N1}";
		}

		return $"{Value:N3}";
	}

	/// <summary>
	/// Returns the value of the weight with the unit.
	/// </summary>
	public string FormatValueComponentWithUnit()
	{
		return $"{FormatValueComponent()} {Unit.FormatValue()}";
	}

	/// <summary>
	/// Formats the weight in pounds and ounces.
	/// </summary>
	public string FormatPoundsAndOunces()
	{
		const string pound = "lb";
		const string ounce = "oz";
		double inputInPounds = this.InPounds().Value;

		(double wholePounds, double ounces, bool isNegative) = GetPoundsAndOunces();

		if (!isNegative)
		{
			return $"{wholePounds} {pound} {ounces} {ounce}";
		}

		return $"-{wholePounds} {pound} {ounces} {ounce}";
	}

	/// <summary>
	/// Calculates and returns the whole number of pounds and remaining ounces for the given weight, along with a flag
	/// indicating whether the weight is negative.
	/// </summary>
	/// <remarks>
	/// If the weight is negative, the method returns the absolute values of pounds and ounces, and sets the IsNegative
	/// flag to true. The ounces value is rounded to the nearest whole number, and if this results in 16 ounces, one
	/// pound is added and ounces are reset to zero.
	/// </remarks>
	/// <returns>
	/// A tuple containing: 
	/// - WholePounds: the integer pounds component,  
	/// - Ounces: the rounded ounces component,  
	/// - IsNegative: true if the original weight was negative; otherwise, false.
	/// </returns>
	public (double WholePounds, double Ounces, bool IsNegative) GetPoundsAndOunces()
	{
		double totalPounds = this.InPounds().Value;

		// Determine sign and work with absolute value
		double absoluteTotalPounds = Math.Abs(totalPounds);

		// Calculate whole pounds and remaining ounces
		double wholePounds = Math.Floor(absoluteTotalPounds);
		// The ounces are rounded, which can reach 16. For 1.99 lb, 0.99 × 16 = 15.84 rounds to 16,
		// and that becomes 2 lb 0 oz.
		double remainingOz = Math.Round((absoluteTotalPounds - wholePounds) * 16);
		if (remainingOz == 16)
		{
			wholePounds += 1;
			remainingOz = 0;
		}

		bool hasRemainder = wholePounds > 0 || remainingOz > 0;
		// A magnitude that rounds to 0 lb 0 oz is not flagged, so -0.01 lb prints without a minus
		// sign.
		bool isNegative = totalPounds < 0 && hasRemainder;

		return new(wholePounds, remainingOz, isNegative);
	}

	public static Weight operator +(Weight a, Weight b)
	{
		if (a == null)
		{
			throw new ArgumentNullException(nameof(a));
		}

		if (b == null)
		{
			throw new ArgumentNullException(nameof(b));
		}

		if (a.Unit != b.Unit)
		{
			// Cross-unit addition: convert b into a's unit first
			return a + b.In(a.Unit);
		}

		double resultValue = a.Value + b.Value;
		WeightUnits resultUnit = a.Unit;

		// Result retains the common unit
		return new Weight(resultUnit, resultValue);
	}

	public static Weight operator -(Weight a, Weight b)
	{
		if (a == null)
		{
			throw new ArgumentNullException(nameof(a));
		}

		if (b == null)
		{
			throw new ArgumentNullException(nameof(b));
		}

		if (a.Unit != b.Unit)
		{
			// As with addition, b is converted into a's unit, and the difference is expressed in
			// a's unit.
			return a - b.In(a.Unit);
		}

		double resultValue = a.Value - b.Value;
		WeightUnits resultUnit = a.Unit;

		return new Weight(resultUnit, resultValue);
	}
}
