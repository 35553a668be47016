/*
 * Command-line updater: it waits, extracts the entries under one path inside a zip archive into a
 * destination folder while printing percentage progress, then on Linux runs chmod on the listed
 * files and the app, and launches the app. Main parses the options and passes them to
 * ExecutableCommandHandler. Exceptions thrown during extraction are caught and become a -1 exit
 * code.
 */
using System.CommandLine;
using System.CommandLine.Invocation;
using System.Diagnostics;
using System.IO.Compression;
using System.Runtime.InteropServices;
using Evrelin.Scale.Updater.Extensions;

namespace Evrelin.Scale.Updater;

public class Program
{
    // chmod 766
    private const int EXECUTABLE_FLAG = 766;

    public static async Task<int> Main(string[] args)
    {
        try
        {
            var rootCommand = new RootCommand("")
            {
                new Option<string>(
                    name: "--archive",
                    description: "Archive from which files will be extracted.") { IsRequired = true },
                new Option<string>(
                    name: "--target",
                    description: "File/folder which will be extracted.") { IsRequired = true },
                new Option<string>(
                    name: "--location",
                    description: "Location where files will be extracted.") { IsRequired = true },
                new Option<string>(
                    name: "--app",
                    description: "Application name to be restarted after extracting new files.") { IsRequired = true },
                new Option<string[]>(
                    name: "--executables",
                    description: "Files which have to be made executable.")
                {
                    Arity = new ArgumentArity(0, 10),
                    IsRequired = false
                }
            };

            rootCommand.Description = "4DScale Application Launcher";
            // CommandHandler.Create binds options to the handler's parameters by matching names,
            // so renaming either side breaks the binding.
            rootCommand.Handler = CommandHandler.Create(ExecutableCommandHandler);

            if (args != null && args.Length > 0)
            {
                return await rootCommand.InvokeAsync(args);
            }

            // With no arguments, the help text is printed and -1 is returned, so a bare run counts
            // as a failure.
            await rootCommand.InvokeAsync("--help");

            return -1;
        }
        catch (Exception exception)
        {
            // Writes only the message, with no trailing newline or stack trace.
            Console.Error.Write(exception.Message);

            return -1;
        }
    }

    private static int ExecutableCommandHandler(string archive, string target, string location, string app, string[] executables)
    {
        // Blocks for five seconds before any file is touched.
        Thread.Sleep(TimeSpan.FromSeconds(5));

        Console.WriteLine($"Extracting '{target}' from '{archive}' to '{location}'.{Environment.NewLine}");

        // Progress lines go straight to the console; a null result means extraction threw, and
        // exception then holds the cause.
        var elapsedSecondsOrNull = ExtractForElapsedSecondsOrNull(archive, target, location, out var exception, Console.WriteLine);

        if (elapsedSecondsOrNull is null)
        {
            var consoleColor = Console.ForegroundColor;

            Console.ForegroundColor = ConsoleColor.Red;

            Console.WriteLine($"Extraction failed. {exception?.Message ?? string.Empty}");

            // Restores the previous colour so later output is not left red.
            Console.ForegroundColor = consoleColor;

            return -1;
        }

        Console.WriteLine($"Extracted successfuly in {elapsedSecondsOrNull} secs.{Environment.NewLine}");

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            // The app is appended after the executables, so a single chmod call covers all of
            // them.
            TryMakeNeededFilesExecutable([.. executables, app]);
        }

        Console.WriteLine($"Starting application '{app}'.");

        // The app is launched without waiting, and the updater returns 0 right after.
        var _ = Process.Start(app);

        return 0;
    }

    /// <summary>
    /// Returns whole elapsed seconds, truncated (2.9 s gives 2), or null when extraction throws.
    /// The out parameter exception is assigned on both paths.
    /// </summary>
    private static int? ExtractForElapsedSecondsOrNull(string archive, string target, string extractPath, out Exception? exception, Action<string>? progressTracker = null)
    {
        var stopwatch = new Stopwatch();
        stopwatch.Start();

        try
        {
            TryExtractArchive(archive, target, extractPath, progressTracker);
        }
        catch (Exception anException)
        {
            exception = anException;
            return null;
        }

        stopwatch.Stop();

        exception = null;

        return (int)stopwatch.Elapsed.TotalSeconds;
    }

    private static void TryExtractArchive(string fileName, string targetPath, string extractPath, Action<string>? progressTracker = null)
    {
        using ZipArchive archive = ZipFile.OpenRead(fileName);

        var platformSpecificTargetPath = targetPath.PlatformSpecificPath();

        // Both the entry names and the target use the same separator, so the prefix test works
        // whatever separator the archive or argument used.
        var entries = archive.Entries.Where(entry => entry.FilterFilesInTargetPath(platformSpecificTargetPath)).ToList();

        var entriesCount = entries.Count;
        var entriesExtractedCount = 0;

        // An empty match counts as a failure. This exception is caught by
        // ExtractForElapsedSecondsOrNull and ends as exit code -1.
        if (entriesCount == 0)
        {
            throw new ApplicationException($"{entriesCount} entries found in '{targetPath}' from '{fileName}'");
        }

        foreach (ZipArchiveEntry entry in entries)
        {
            // The prefix length is passed so each entry lands relative to the target, not to the
            // archive root.
            TryCreateFileOrDirectoryFromEntry(entry, extractPath, platformSpecificTargetPath.Length);

            entriesExtractedCount++;
            // Example: after the 3rd of 4 entries this gives 0.75, shown by the p format as about
            // 75.00 % (the exact text depends on culture).
            var progress = (double)entriesExtractedCount / entriesCount;

            progressTracker?.Invoke($"{progress:p} - {entry.Name}");
        }
    }

    private static void TryCreateFileOrDirectoryFromEntry(ZipArchiveEntry entry, string extractPath, int pathLength)
    {
        // Example on Linux: target app/bin, entry app/bin/lib/x.dll and extractPath /opt/x give
        // lib/x.dll, then /opt/x/lib/x.dll.
        var fullName = entry.FilterFullName(pathLength);
        var destinationPath = Path.Combine(extractPath, fullName);

        // Directory entries only create the folder; all other entries are written as files.
        if (entry.IsDirectory())
        {
            TryCreateDirectory(destinationPath);
            return;
        }

        TryCreateFileFromEntry(entry, destinationPath);
    }

    private static void TryCreateDirectory(string path)
    {
        Directory.CreateDirectory(path);
    }

    private static void TryCreateFileFromEntry(ZipArchiveEntry entry, string path)
    {
        var directoryName = Path.GetDirectoryName(path);

        // Parent folders are created here because the archive may lack directory entries or list
        // them after their files.
        if (directoryName is string validDirectoryName && !Directory.Exists(validDirectoryName))
        {
            Directory.CreateDirectory(validDirectoryName);
        }

        // The true argument overwrites any existing file at the destination.
        entry.ExtractToFile(path, true);
    }

    private static void TryMakeNeededFilesExecutable(params string[] files)
    {
        var startInfo = new ProcessStartInfo()
        {
            FileName = "/bin/chmod",
            CreateNoWindow = true,
            UseShellExecute = false,
            RedirectStandardError = true,
            RedirectStandardOutput = true
        };

        // The mode goes first, followed by each file, in the order chmod expects.
        startInfo.ArgumentList.Add(EXECUTABLE_FLAG.ToString());

        foreach (var file in files)
        {
            startInfo.ArgumentList.Add(file);
        }

        using var process = new Process() { StartInfo = startInfo, EnableRaisingEvents = true };

        process.Start();

        // Reads each redirected stream to its end, so the method blocks until chmod closes them.
        // The exit code is never inspected.
        var error = process.StandardError.ReadToEnd();
        var output = process.StandardOutput.ReadToEnd();

        if (error.Length > 0)
        {
            Console.WriteLine($"Error: {error}");
        }

        if (output.Length > 0)
        {
            Console.WriteLine($"Output: {output}");
        }
    }
}
