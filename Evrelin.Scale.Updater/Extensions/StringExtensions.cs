/*
 * Rewrites both backslashes and forward slashes to the current platform's directory separator, so
 * paths compare consistently.
 */
using System.IO;

namespace Evrelin.Scale.Updater.Extensions;

internal static class StringExtensions
{
    public static string PlatformSpecificPath(this string path)
    {
        return path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
    }
}
