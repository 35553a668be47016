using Evrelin.Scale.Enums;
using Evrelin.Scale.External.Dimensioner.Core.SourceGenerators;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Factories;
using System.Diagnostics.CodeAnalysis;
using System.Text.RegularExpressions;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Records;

// Represents a single dimension reading from a Dimensioner axis.
public partial record DewaltReading(double Value, DimensionUnits Unit) : IParsable<DewaltReading>
{
    /// <summary>
    /// Unmatched text throws ArgumentException, not FormatException.
    /// </summary>
    public static DewaltReading Parse(string s, IFormatProvider? provider)
        => TryParse(s, provider) is not { } reading
            ? throw new ArgumentException($"Could not parse Dewalt reading '{s}'!")
            : reading;

    public static bool TryParse([NotNullWhen(returnValue: true)] string? s, IFormatProvider? provider, [MaybeNullWhen(returnValue: false)] out DewaltReading result)
        => TryParse(s, provider) is { } reading
            ? (result = reading) != null
            : (result = null) is not null;

    private static DewaltReading? TryParse(string? s, IFormatProvider? provider)
    {
        // Try to match the string to the DewaltReading regex.
        // Return null if there is no match or the string is null.
        if (s is null || DewaltReadingSourceGenerator.MatchDewaltReading().Match(s) is not { Success: true } match)
            return null;

        // Try to get the named groups `Digits` and `Reading` from the match.
        // Return null if the groups do not exist.
        var hasDigitGroup = match.Groups.TryGetValue("Digits", out var digitGroup);
        var hasReadingGroup = match.Groups.TryGetValue("Reading", out var readingGroup);

        if (hasDigitGroup is false
            || hasReadingGroup is false
            || digitGroup is null
            || readingGroup is null)
            return null;

        // Try to parse the count of digits in the reading.
        // Try to parse the reading as a number as well.
        // Return null if either parsing fails.
        var hasSuccessfullyParsedDigitsToInt = int.TryParse(digitGroup.Value, provider, out var digits);
        var digitReadingString = readingGroup.Value;
        // Parsing as int rejects a reading that overflows int, even when its length matches the
        // digit count.
        var hasSuccessfullyParsedReadingToInt = int.TryParse(digitReadingString, provider, out var digitReading);

        // The Reading text's length must equal the Digits value, so leading zeros count. Digits 5
        // with 00123 passes and yields 12.3.
        if (hasSuccessfullyParsedDigitsToInt is false
            || hasSuccessfullyParsedReadingToInt is false
            || digitReadingString.Length != digits)
            return null;

        // Convert the digit reading to centimeters.
        // A 2 comma reading in centimeters is divided by 10. E.g. 12345 = 1234.5.
        // Assume that's due to limitation of the Dewalt dimensioner being
        // unable to print decimal point.
        var value = digitReading / 10d;
        // The unit is fixed to centimeters because nothing in the text selects one. Parsed
        // readings therefore never reach the inches branch of ToDistance.
        return DewaltReadingFactory.Reading(value, DimensionUnits.Centimeters);
    }
}
