/*
 * Parses a dimensioner's text reading into a Dimensions record with one unit. A regex built once
 * in the static constructor captures three numbers and their unit words, and the numbers are read
 * with the invariant culture. The three units must agree, and only cm and in are accepted;
 * TryParseDimensions turns any exception on that path into false.
 */
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Enums;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Evrelin.Scale.Utils;

public static class ParseUtils
{
    private static readonly Regex DimensionsRegex;

    static ParseUtils()
    {
        // Numbers are unsigned digits with an optional dot and fraction, and units are lowercase
        // letters; the pattern is unanchored, so it can match inside longer text.
        DimensionsRegex = new("X: (?<x>[0-9]+\\.?[0-9]*) (?<unitx>[a-z]+) Y: (?<y>[0-9]+\\.?[0-9]*) (?<unity>[a-z]+) Z: (?<z>[0-9]+\\.?[0-9]*) (?<unitz>[a-z]+)");
    }

    public static bool TryParseDimensions(string reading, out Dimensions dimensions, out Exception error)
    {
        try
        {
            dimensions = ParseDimensions(reading);
            error = null;
            return true;
        }
        catch(Exception ex)
        {
            dimensions = null;
            error = ex;
            return false;
        }
    }

    public static Dimensions ParseDimensions(string reading)
    {
        // Example of reading: X: 37.8534 cm Y: 29.3749 cm Z: 2.7841 cm
        var match = DimensionsRegex.Match(reading);
        if(!match.Success)
        {
            throw new NotSupportedException($"Dimensions reading '{reading}' does not match expected format!");
        }

        double x, y, z;

        try
        {
            x = double.Parse(match.Groups["x"].Value, CultureInfo.InvariantCulture);
            y = double.Parse(match.Groups["y"].Value, CultureInfo.InvariantCulture);
            z = double.Parse(match.Groups["z"].Value, CultureInfo.InvariantCulture);
        }
        catch(Exception)
        {
            throw new NotSupportedException($"Detected invalid decimal format! Dimensions reading was '{reading}'");
        }

        var unitx = match.Groups["unitx"].Value;
        var unity = match.Groups["unity"].Value;
        var unitz = match.Groups["unitz"].Value;
        // 'X: 10 in Y: 5 in Z: 3 cm' matches the pattern but fails here, while 'mm' on all three
        // passes here and then fails in ParseDimensionUnit.
        if(unitx != unity || unity != unitz)
        {
            throw new NotSupportedException($"Dimensions reading '{reading}' must use only one unit of measurement!");
        }

        var unit = ParseDimensionUnit(unitx);
        return new(unit, x, y, z);
    }

    private static DimensionUnits ParseDimensionUnit(string unit) => unit switch 
    {
        "cm" => DimensionUnits.Centimeters,
        "in" => DimensionUnits.Inches,
        _ => throw new NotSupportedException($"Unexpected dimension unit '{unit}'!")
    };
}
