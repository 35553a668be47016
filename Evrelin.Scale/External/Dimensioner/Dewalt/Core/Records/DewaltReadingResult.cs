using Evrelin.Scale.External.Dimensioner.Core.SourceGenerators;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Factories;
using System.Diagnostics.CodeAnalysis;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Records;

// Represents a reading from a Dimensioner axis
// or the Error from it.
public partial record DewaltReadingResult(DewaltReading? Reading, DewaltError? Error) : IParsable<DewaltReadingResult>
{
    // Parses a string into a DewaltReadingResult object.
    public static DewaltReadingResult Parse(string s, IFormatProvider? provider)
    {
        // Attempt to parse a DewaltReading first.
        if (DewaltReading.TryParse(s, provider, out var reading)
            && reading is not null)
        {
            // A reading is tried before an error, so text matching both patterns becomes a reading
            // result.
            return DewaltReadingFactory.Result(reading);
        }

        // If not a valid DewaltReading, attempt to parse a DewaltError.
        if (DewaltError.TryParse(s, provider, out var error)
            && error is not null)
        {
            // Parse throws when neither matches, while TryParse returns false. Neither ever
            // returns a result carrying both or neither.
            return DewaltReadingFactory.Result(error);
        }

        // If neither parsing attempt succeeds, throw an exception indicating the input could not be parsed.
        throw new ArgumentException($"Could not parse Dewalt output '{s}'!");
    }

    // Attempts to parse a string into a DewaltReadingResult, indicating success or failure.
    public static bool TryParse([NotNullWhen(returnValue: true)] string? s, IFormatProvider? provider, [MaybeNullWhen(returnValue: false)] out DewaltReadingResult result)
    {
        // Attempt to parse a DewaltReading first.
        if (DewaltReading.TryParse(s, provider, out var reading)
            && reading is not null)
        {
            // This follows the same order as Parse, so both agree on the result a given text
            // produces.
            result = DewaltReadingFactory.Result(reading);
            return true;
        }

        // If not a valid DewaltReading, attempt to parse a DewaltError.
        if (DewaltError.TryParse(s, provider, out var error)
            && error is not null)
        {
            result = DewaltReadingFactory.Result(error);
            return true;
        }

        // Null input fails both inner parsers and ends here rather than throwing.
        result = null;
        return false;
    }
}
