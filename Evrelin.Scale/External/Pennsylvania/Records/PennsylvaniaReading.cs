/*
 * Turns a line of scale output into a PennsylvaniaReading by matching the generated reading
 * pattern, parsing the number with the caller's provider and mapping the unit text to WeightUnits,
 * then building the record through the factory. Any failed step gives null, which TryParse reports
 * as false and Parse as an ArgumentException.
 */
using System.Diagnostics.CodeAnalysis;
using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Pennsylvania.Factories;
using Evrelin.Scale.External.Pennsylvania.SourceGenerator;

namespace Evrelin.Scale.External.Pennsylvania.Records;

public record PennsylvaniaReading(double Value, WeightUnits Unit) : IParsable<PennsylvaniaReading>
{
    public static PennsylvaniaReading Parse(string s, IFormatProvider? provider)
    {
        var result = TryParse(s, provider);
        return result is null
            ? throw new ArgumentException($"Could not parse Pennsylvania reading '{s}'!")
            : result;
    }

    public static bool TryParse([NotNullWhen(true)] string? s, IFormatProvider? provider, [MaybeNullWhen(false)] out PennsylvaniaReading result)
    {
        result = TryParse(s, provider);

        return result is not null;
    }

    static PennsylvaniaReading? TryParse(string? input, IFormatProvider? provider)
    {
        if (input is null)
        {
            return null;
        }

        var match = PennsylvaniaReadingSourceGenerator.MatchPennsylvaniaReading().Match(input);

        if (!match.Success)
        {
            return null;
        }

        var valid = match.Groups.TryGetValue("Type", out var groupType);
        valid &= match.Groups.TryGetValue("Reading", out var groupReading);
        valid &= match.Groups.TryGetValue("Unit", out var groupUnit);

        if (!valid || groupType is null || groupReading is null || groupUnit is null)
        {
            return null;
        }

        // The pattern only admits '.' as the decimal point, yet the text is parsed with the given
        // provider; "NET 12.50 kg" with the invariant culture yields 12.5 in Kilograms.
        var parsedReading = double.TryParse(groupReading.Value, provider, out var reading);

        // The nullable default arm makes an unexpected unit null instead of WeightUnits' zero
        // value, so the return below rejects it.
        var parsedUnit = groupUnit.Value switch
        {
            "kg" => WeightUnits.Kilograms,
            "g" => WeightUnits.Grams,
            "lb" => WeightUnits.Pounds,
            _ => default(WeightUnits?),
        };

        return parsedReading && parsedUnit is not null
            ? PennsylvaniaReadingFactory.Reading(reading, parsedUnit.Value)
            : null;
    }
}
