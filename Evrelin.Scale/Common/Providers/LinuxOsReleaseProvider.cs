/*
 * Identifies the Linux distribution from the ID entry of /etc/os-release, matched to a
 * KnownLinuxRelease member while ignoring case. A missing file, a missing key or an unmatched
 * value each yields null.
 */
using Evrelin.Scale.Contracts;
using Evrelin.Scale.Enums;

namespace Evrelin.Scale.Common.Providers;

public class LinuxOsReleaseProvider : ILinuxOsReleaseProvider
{
    private const string OsReleaseFilePath = "/etc/os-release";
    private const string IdKey = "Id";

    public KnownLinuxRelease? TryDetermineRelease()
    {
        var osRelease = TryReadOsReleaseMeta();

        if (osRelease == null)
        {
            return null;
        }
			
        // The dictionary ignores case, so the constant 'Id' finds the file's 'ID' key.
        if (!osRelease.TryGetValue(IdKey, out var releaseText))
        {
            return null;
        }

        if (!Enum.TryParse(releaseText, true, out KnownLinuxRelease linuxRelease))
        {
            return null;
        }

        return linuxRelease;
    }

    private IDictionary<string, string>? TryReadOsReleaseMeta()
    {
        if (!File.Exists(OsReleaseFilePath))
        {
            return null;
        }

        // Each line is split at its first '='. Lines without one, or with an empty key or value,
        // are dropped. Values keep any quotes as written, and for a repeated key the first value
        // wins.
        return File.ReadAllLines(OsReleaseFilePath)
            .Select(line => line.Split('=', 2, StringSplitOptions.RemoveEmptyEntries))
            .Where(parts => parts.Length == 2)
            .Select(parts => new { Key = parts[0], Value = parts[1] })
            .GroupBy(pair => pair.Key)
            .ToDictionary(group => group.Key, group => group.First().Value, 
                StringComparer.InvariantCultureIgnoreCase);
    }
}
