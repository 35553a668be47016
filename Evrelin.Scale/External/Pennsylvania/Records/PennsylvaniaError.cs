/*
 * Turns a line of scale output into a PennsylvaniaError: the generated error pattern must match,
 * its ErrorCode digits must parse as an int, and the factory builds the record. Failure is null
 * inside, false from TryParse and an ArgumentException from Parse.
 */
using System.Diagnostics.CodeAnalysis;
using Evrelin.Scale.External.Pennsylvania.Factories;
using Evrelin.Scale.External.Pennsylvania.SourceGenerator;

namespace Evrelin.Scale.External.Pennsylvania.Records;

public record PennsylvaniaError(int ErrorCode, string Message)
{
    public static PennsylvaniaError Parse(string s, IFormatProvider? provider)
    {
        var result = TryParse(s, provider);
        return result is null
            ? throw new ArgumentException($"Could not parse Dewalt error '{s}'!")
            : result;
    }

    public static bool TryParse([NotNullWhen(true)] string? s, IFormatProvider? provider, [MaybeNullWhen(false)] out PennsylvaniaError result)
    {
        result = TryParse(s, provider);

        return result is not null;
    }

    static PennsylvaniaError? TryParse(string? input, IFormatProvider? provider)
    {
        if (input is null)
        {
            return null;
        }

        // The pattern is unanchored, so the error may start anywhere in the input, and Message
        // takes the rest of that line.
        var match = PennsylvaniaReadingSourceGenerator.MatchPennsylvaniaError().Match(input);

        if (!match.Success)
        {
            return null;
        }

        var valid = match.Groups.TryGetValue("ErrorCode", out var groupCode);
        valid &= match.Groups.TryGetValue("Message", out var groupMessage);

        if (!valid || groupCode is null || groupMessage is null)
        {
            return null;
        }

        var message = groupMessage.Value;
        // A code too large for int makes this fail, so the parse yields null instead of throwing.
        var parsedCode = int.TryParse(groupCode.Value, provider, out var code);

        return parsedCode
            ? PennsylvaniaReadingFactory.Error(code, message)
            : null;
    }
}
