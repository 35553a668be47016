/*
 * Compile-time generated regular expressions for parsing a dimensioner's reading frames and error
 * frames.
 */
using System.Text.RegularExpressions;

namespace Evrelin.Scale.External.Dimensioner.Core.SourceGenerators;

public static partial class DewaltReadingSourceGenerator
{
    #region Methods

    /// <summary>
    /// For "&lt;g12g345&gt;", Digits is "1", UnknownDigit is "2" and Reading is "345".
    /// </summary>
    [GeneratedRegex("<g(?<Digits>[\\d])(?<UnknownDigit>[\\d])g(?<Reading>[\\d]+)>", RegexOptions.CultureInvariant)]
    public static partial Regex MatchDewaltReading();

    /// <summary>
    /// For "&lt;0E7&gt;", ErrorCode is "7"; one or more digits are accepted.
    /// </summary>
    [GeneratedRegex("<0E(?<ErrorCode>[\\d]+)>", RegexOptions.CultureInvariant)]
    public static partial Regex MatchDewaltError();

    #endregion Methods
}
