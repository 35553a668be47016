using System.IO.Compression;

namespace Evrelin.Scale.Tests.Updater;

public sealed class UpdaterTests : IDisposable
{
    private const string Program = "Evrelin.Scale.Updater";

    private readonly string folder = Directory.CreateTempSubdirectory("updater-").FullName;

    public void Dispose() => Directory.Delete(folder, true);

    private string Archive(params string[] entries)
    {
        var path = Path.Combine(folder, "release.zip");
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);

        foreach (var entry in entries)
        {
            var isDirectory = entry.EndsWith('/');
            var zipEntry = zip.CreateEntry(entry);
            zipEntry.ExternalAttributes = isDirectory ? (int)FileAttributes.Directory : 0;

            if (!isDirectory)
            {
                using var writer = new StreamWriter(zipEntry.Open());
                writer.Write(entry.EndsWith(".sh") ? "#!/bin/sh\necho started > \"$(dirname \"$0\")/started.txt\"\n" : entry);
            }
        }

        return path;
    }

    [Fact]
    public void Extracts_the_target_folder_makes_the_app_executable_and_starts_it()
    {
        var archive = Archive("publish/", "publish/app.sh", "publish/data/", "publish/data/settings.json", "other/readme.txt");
        var location = Path.Combine(folder, "app");
        var app = Path.Combine(location, "app.sh");

        var run = ProgramRun.Start(Program, null, "--archive", archive, "--target", "publish", "--location", location, "--app", app);

        Assert.Equal(0, run.ExitCode);
        Assert.Equal("publish/data/settings.json", File.ReadAllText(Path.Combine(location, "data", "settings.json")));
        Assert.False(File.Exists(Path.Combine(location, "readme.txt")));
        Assert.Contains($"{1.0:p} - settings.json", run.Output);

        if (OperatingSystem.IsLinux())
        {
            Assert.Equal((UnixFileMode)0b111_110_110, File.GetUnixFileMode(app));
        }

        var started = Path.Combine(location, "started.txt");
        for (var i = 0; i < 50 && !File.Exists(started); i++)
        {
            Thread.Sleep(100);
        }

        Assert.True(File.Exists(started));
    }

    [Fact]
    public void Fails_when_the_archive_holds_nothing_under_the_target()
    {
        var archive = Archive("other/readme.txt");

        var run = ProgramRun.Start(Program, null, "--archive", archive, "--target", "publish", "--location", folder, "--app", "app");

        Assert.Equal(255, run.ExitCode);
        Assert.Contains("Extraction failed. 0 entries found in 'publish'", run.Output);
    }
}
