using Evrelin.Scale.External.Dimensioner.Core.SourceGenerators;
using Evrelin.Scale.External.Dimensioner.Dewalt.Core.Factories;
using System.Diagnostics.CodeAnalysis;

namespace Evrelin.Scale.External.Dimensioner.Dewalt.Core.Records;

// Represents an error code returned by the Dewalt dimensioner.
public partial record DewaltError(int ErrorCode) : IParsable<DewaltError>
{
    /// <summary>
    /// Unmatched text throws ArgumentException, not FormatException.
    /// </summary>
    public static DewaltError Parse(string s, IFormatProvider? provider)
        => TryParse(s, provider) is not { } error
            ? throw new ArgumentException($"Could not parse Dewalt error '{s}'!")
            : error;

    /// <summary>
    /// The ternaries assign result and return true only when an error was parsed. On failure result
    /// is null and false is returned.
    /// </summary>
    public static bool TryParse([NotNullWhen(returnValue: true)] string? s, IFormatProvider? provider, [MaybeNullWhen(returnValue: false)] out DewaltError result)
    => TryParse(s, provider) is { } error
            ? (result = error) != null
            : (result = null) is not null;

    // Tries to parse a Dewalt error from a string.
    private static DewaltError? TryParse(string? s, IFormatProvider? provider)
    {
        // Try to match the string to the DewaltError regex.
        // Return null if there is no match or the string is null.
        if (s is null
            || DewaltReadingSourceGenerator.MatchDewaltError().Match(s) is not { Success: true } match)
            return null;

        // Try to get the named group `ErrorCode` from the match.
        // Return null if the group does not exist.
        if (match.Groups.TryGetValue("ErrorCode", out var errorCodeGroup) is false
            || errorCodeGroup is null
            || int.TryParse(errorCodeGroup.Value, provider, out var errorCode) is false)
            return null;

        // A code that overflows int fails int.TryParse, so that text yields null rather than an
        // error.
        return DewaltReadingFactory.Error(errorCode);
    }
}
