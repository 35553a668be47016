using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Core.Extensions;

/// <summary>
/// Readings as shown and sent: less precise, normalized (rounded, no negative or miniscule sides) and the dimensional weight.
/// </summary>
public static class ReadingExtensions
{
    private const double MinisculeSide = 0.5;

    public static Weight LessPrecise(this Weight weight) => weight with
    {
        Value = weight.Unit is WeightUnits.Grams or WeightUnits.Ounces
            ? Math.Floor(weight.Value)
            : Math.Round(weight.Value, Math.Abs(weight.Value) >= 1 ? 1 : 3)
    };

    public static Weight Normalize(this Weight weight) =>
        weight.Value < 0 ? weight with { Value = 0 } : weight.LessPrecise();

    public static Dimensions Normalize(this Dimensions dimensions) =>
        dimensions.EmptyIfAnySideIsZero().EmptyIfAnySideIsNegative().EmptyIfAnySideIsMiniscule().Round(0);

    public static Dimensions EmptyIfAnySideIsZero(this Dimensions dimensions) =>
        dimensions.EmptyIf(side => side == 0);

    public static Dimensions EmptyIfAnySideIsNegative(this Dimensions dimensions) =>
        dimensions.EmptyIf(side => side < 0);

    public static Dimensions EmptyIfAnySideIsMiniscule(this Dimensions dimensions) =>
        dimensions.EmptyIf(side => Math.Abs(side) < MinisculeSide);

    public static Dimensions Truncate(this Dimensions dimensions, int decimals)
    {
        var scale = Math.Pow(10, decimals);
        return new(dimensions.Unit, Math.Truncate(dimensions.X * scale) / scale, Math.Truncate(dimensions.Y * scale) / scale, Math.Truncate(dimensions.Z * scale) / scale);
    }

    public static Dimensions RoundNegative(this Dimensions dimensions) =>
        new(dimensions.Unit, Math.Max(dimensions.X, 0), Math.Max(dimensions.Y, 0), Math.Max(dimensions.Z, 0));

    /// <summary>
    /// The volume (in inches for pound factors, in centimetres for kilogram factors) divided by the factor's value, as its formula rounds it.
    /// </summary>
    public static DimensionalWeight ToDimensionalWeight(this Dimensions dimensions, DimensionalFactorValue factor)
    {
        var sides = factor.Unit is WeightUnits.Pounds or WeightUnits.Ounces ? dimensions.InInches() : dimensions.InCentimeters();
        var weight = factor.Formula switch
        {
            DimensionalFactorFormula.RawProduct => sides.X * sides.Y * sides.Z / factor.Value,
            DimensionalFactorFormula.CeilingProduct => Math.Ceiling(Math.Ceiling(sides.X) * Math.Ceiling(sides.Y) * Math.Ceiling(sides.Z) / factor.Value),
            DimensionalFactorFormula.NearestHalf => Math.Ceiling(sides.X * sides.Y * sides.Z / factor.Value * 2) / 2,
            _ => 0
        };

        return new(new Weight(factor.Unit, weight), factor.Factor);
    }

    private static Dimensions EmptyIf(this Dimensions dimensions, Func<double, bool> side) =>
        side(dimensions.X) || side(dimensions.Y) || side(dimensions.Z) ? new(dimensions.Unit, 0, 0, 0) : dimensions;

    private static Dimensions Round(this Dimensions dimensions, int decimals) =>
        new(dimensions.Unit, Math.Round(dimensions.X, decimals), Math.Round(dimensions.Y, decimals), Math.Round(dimensions.Z, decimals));
}
