/*
 * Helpers that convert zip entry names to the platform separator, select entries under a target
 * prefix, strip that prefix, and detect directory entries.
 */
using System.IO;
using System.IO.Compression;
using static System.IO.Path;

namespace Evrelin.Scale.Updater.Extensions;

public static class ZipArchiveEntryExtensions
{
    public static string FilterFullName(this ZipArchiveEntry entry, int pathLength)
    {
        // Drops the first pathLength characters, then trims separators at both ends; the caller
        // only passes entries that already start with the prefix, so Remove stays in range.
        return entry.PlatformSpecificFullName().Remove(0, pathLength).Trim(DirectorySeparatorChar);
    }

    public static bool IsDirectory(this ZipArchiveEntry entry)
    {
        var fileAttributes = entry.ExternalAttributes.ToFileAttributes();
        // Reads the Directory bit from the entry's external attributes.
        return fileAttributes.HasFlag(FileAttributes.Directory);
    }

    public static string PlatformSpecificFullName(this ZipArchiveEntry entry)
    {
        return entry.FullName.PlatformSpecificPath();
    }

    public static bool FilterFilesInTargetPath(this ZipArchiveEntry entry, string path)
    {
        return entry.PlatformSpecificFullName().StartsWith(path);
    }
}
