// Stand-in for the maker's servers: the update CDN, answering CdnApiRelease from a folder of release archives and serving them.
using System.Text.RegularExpressions;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Services.Models;

namespace Scale4D.Server;

/// <summary>
/// The release archives in a folder, named by a pattern with "{version}" in it (the GUI's Updater:UpdateFileName);
/// the version comes from the file name. The folder is read on every request, so archives can be dropped in or taken out at any time.
/// </summary>
public sealed class ReleaseFolder(string directory, string fileNamePattern)
{
    private readonly Regex fileName = new(
        "^" + Regex.Escape(fileNamePattern).Replace(Regex.Escape("{version}"), "(?<version>[0-9][0-9.]*)") + "$",
        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

    public string Directory { get; } = directory;

    public string FileNamePattern { get; } = fileNamePattern;

    public sealed record Release(string FileName, string Version, Version ParsedVersion, FileInfo File);

    /// <summary>
    /// The releases found, oldest version first.
    /// </summary>
    public List<Release> Scan()
    {
        var folder = new DirectoryInfo(Directory);

        if (!folder.Exists)
        {
            return [];
        }

        return folder.EnumerateFiles()
            .Select(file => (File: file, Match: fileName.Match(file.Name)))
            .Where(found => found.Match.Success && System.Version.TryParse(found.Match.Groups["version"].Value, out _))
            .Select(found => new Release(found.File.Name, found.Match.Groups["version"].Value, System.Version.Parse(found.Match.Groups["version"].Value), found.File))
            .OrderBy(release => release.ParsedVersion)
            .ToList();
    }
}

public static class CdnRoutes
{
    public const string BasePath = "/cdn";

    public static void MapCdnRoutes(this WebApplication app)
    {
        app.MapGet($"{BasePath}/apps/{{app}}", (string app, HttpContext context, ReleaseFolder releases) =>
            IsServed(app) && releases.Scan().LastOrDefault() is { } latest
                ? Results.Ok(ToCdnApiRelease(latest, context))
                : Results.Text($"No release of {app}.", statusCode: StatusCodes.Status404NotFound));

        app.MapGet($"{BasePath}/apps/{{app}}/{{version}}", (string app, string version, HttpContext context, ReleaseFolder releases) =>
            IsServed(app) && System.Version.TryParse(version, out var wanted) && releases.Scan().LastOrDefault(release => release.ParsedVersion == wanted) is { } found
                ? Results.Ok(ToCdnApiRelease(found, context))
                : Results.Text($"No release {version} of {app}.", statusCode: StatusCodes.Status404NotFound));

        app.MapMethods($"{BasePath}/files/{{fileName}}", [HttpMethods.Get, HttpMethods.Head], (string fileName, ReleaseFolder releases) =>
            releases.Scan().FirstOrDefault(release => release.FileName == fileName) is { } release
                ? Results.File(release.File.FullName, ContentTypeOf(release.FileName), release.FileName, release.File.LastWriteTimeUtc, enableRangeProcessing: true)
                : Results.Text($"No archive {fileName}.", statusCode: StatusCodes.Status404NotFound));
    }

    private static bool IsServed(string app) => string.Equals(app, nameof(KnownApp.WeightAndCubingApp), StringComparison.OrdinalIgnoreCase);

    private static CdnApiRelease ToCdnApiRelease(ReleaseFolder.Release release, HttpContext context) => new()
    {
        Name = release.FileName,
        Version = release.Version,
        DownloadUrl = $"{context.Request.Scheme}://{context.Request.Host}{context.Request.PathBase}{BasePath}/files/{Uri.EscapeDataString(release.FileName)}",
        FileSize = (uint)Math.Min(release.File.Length, uint.MaxValue),
        ContentType = ContentTypeOf(release.FileName),
        UploadedAt = release.File.LastWriteTimeUtc
    };

    private static string ContentTypeOf(string fileName) =>
        fileName.EndsWith(".zip", StringComparison.OrdinalIgnoreCase) ? "application/zip"
        : fileName.EndsWith(".tar.gz", StringComparison.OrdinalIgnoreCase) || fileName.EndsWith(".tgz", StringComparison.OrdinalIgnoreCase) ? "application/gzip"
        : "application/octet-stream";
}
