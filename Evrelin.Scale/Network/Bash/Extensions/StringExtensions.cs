/*
 * Doubles every double-quote character, so a"b becomes a""b.
 */
namespace Evrelin.Scale.Network.Bash.Extensions
{
    public static class StringExtensions
    {
        public static string EscapeQuote(this string command)
        {
            return command.Replace("\"", "\"\"");
        }
    }
}
