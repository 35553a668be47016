using System.Reflection;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Enums.Attributes;

namespace Evrelin.Scale.Core.Extensions;

public static class UnitExtensions
{
    private const double GramsPerKilogram = 1000;
    private const double GramsPerPound = 453.59237;
    private const double GramsPerOunce = 28.349523125;
    private const double CentimetersPerInch = 2.54;

    /// <summary>
    /// The text of the <see cref="FormatAttribute"/> of an enum member, else its name.
    /// </summary>
    public static string FormatValue<TEnum>(this TEnum value) where TEnum : struct, Enum
    {
        var name = Enum.GetName(value);
        var format = name is null ? null : typeof(TEnum).GetField(name)?.GetCustomAttribute<FormatAttribute>();

        return format?.Value ?? value.ToString();
    }

    public static bool FractionalPartIsZero(this double value) => value % 1 == 0;

    public static Weight In(this Weight weight, WeightUnits unit) =>
        weight.Unit == unit ? weight : new(unit, weight.Value * GramsIn(weight.Unit) / GramsIn(unit));

    public static Weight InGrams(this Weight weight) => weight.In(WeightUnits.Grams);

    public static Weight InKilograms(this Weight weight) => weight.In(WeightUnits.Kilograms);

    public static Weight InPounds(this Weight weight) => weight.In(WeightUnits.Pounds);

    public static Weight InOunces(this Weight weight) => weight.In(WeightUnits.Ounces);

    public static Distance In(this Distance distance, DimensionUnits unit) =>
        new(Convert(distance.Value, distance.Unit, unit), unit);

    public static Dimensions In(this Dimensions dimensions, DimensionUnits unit) =>
        new(unit, Convert(dimensions.X, dimensions.Unit, unit), Convert(dimensions.Y, dimensions.Unit, unit), Convert(dimensions.Z, dimensions.Unit, unit));

    public static Dimensions InCentimeters(this Dimensions dimensions) => dimensions.In(DimensionUnits.Centimeters);

    public static Dimensions InInches(this Dimensions dimensions) => dimensions.In(DimensionUnits.Inches);

    public static Weight ToRecord(this Models.Weight weight) => new(weight.Unit, weight.Value);

    public static Models.Weight ToMutable(this Weight weight) => new() { Unit = weight.Unit, Value = weight.Value };

    private static double GramsIn(WeightUnits unit) => unit switch
    {
        WeightUnits.Grams => 1,
        WeightUnits.Kilograms => GramsPerKilogram,
        WeightUnits.Pounds => GramsPerPound,
        WeightUnits.Ounces => GramsPerOunce,
        _ => throw new NotSupportedException($"Unexpected weight unit '{unit}'!")
    };

    private static double Convert(double value, DimensionUnits from, DimensionUnits to) => (from, to) switch
    {
        _ when from == to => value,
        (DimensionUnits.Inches, DimensionUnits.Centimeters) => value * CentimetersPerInch,
        (DimensionUnits.Centimeters, DimensionUnits.Inches) => value / CentimetersPerInch,
        _ => throw new NotSupportedException($"Unexpected dimension unit '{to}'!")
    };
}
