/*
 * Holds compile-time generated, culture-invariant regexes for the scale's reading, error and
 * version lines.
 */
using System.Text.RegularExpressions;

namespace Evrelin.Scale.External.Pennsylvania.SourceGenerator;

public static partial class PennsylvaniaReadingSourceGenerator
{
    /// <summary>
    /// Sign and fraction are optional, so "-3 g" and "12.50 kg" both match, and exactly one
    /// whitespace must precede the unit.
    /// </summary>
    [GeneratedRegex(@"(?<Type>\w+)[\s]+(?<Reading>-?\d+(\.\d+)?)\s(?<Unit>kg|lb|g)", RegexOptions.CultureInvariant)]
    public static partial Regex MatchPennsylvaniaReading();

    [GeneratedRegex(@"\u0007\x3F\sERR\s(?<ErrorCode>\d+)\s(?<Message>.*)", RegexOptions.CultureInvariant)]
    public static partial Regex MatchPennsylvaniaError();

    [GeneratedRegex(@"Software Version (\d+(?:\.\d+)?)", RegexOptions.CultureInvariant)]
    public static partial Regex MatchPennsylvaniaVersion();
}
