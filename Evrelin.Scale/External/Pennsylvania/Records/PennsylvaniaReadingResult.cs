/*
 * Parses one line of scale output into a result holding either a reading or an error. Parse and
 * TryParse both try the reading format first and fall back to the error format, so text that
 * matches both becomes a reading. Parse throws ArgumentException where TryParse returns false with
 * a null result. A successful parse that yields null is treated as a failure.
 */
using Evrelin.Scale.External.Pennsylvania.Factories;
using System.Diagnostics.CodeAnalysis;

namespace Evrelin.Scale.External.Pennsylvania.Records;

public record PennsylvaniaReadingResult(PennsylvaniaReading Reading, PennsylvaniaError Error) : IParsable<PennsylvaniaReadingResult>
{
    public static PennsylvaniaReadingResult Parse(string s, IFormatProvider? provider)
    {
        if (PennsylvaniaReading.TryParse(s, provider, out var reading) && reading != null)
            return PennsylvaniaReadingFactory.Result(reading);
        if (PennsylvaniaError.TryParse(s, provider, out var error) && error != null)
            return PennsylvaniaReadingFactory.Result(error);
        throw new ArgumentException($"Could not parse Dewalt output '{s}'!");
    }

    public static bool TryParse([NotNullWhen(true)] string? s, IFormatProvider? provider, [MaybeNullWhen(false)] out PennsylvaniaReadingResult result)
    {
        if (PennsylvaniaReading.TryParse(s, provider, out var reading) && reading != null)
        {
            result = PennsylvaniaReadingFactory.Result(reading);
            return true;
        }
        if (PennsylvaniaError.TryParse(s, provider, out var error) && error != null)
        {
            result = PennsylvaniaReadingFactory.Result(error);
            return true;
        }
        result = null;
        return false;
    }
}
