/*
 * Runs a mock update flow. Release data comes from the apps API client at UpdateOptions.ApiUrl.
 * DownloadUpdateAsync makes sure a temp folder exists and reuses an archive whose length matches
 * the server; otherwise it empties the folder and downloads again. StartUpdaterApp then runs the
 * updater project with `dotnet run`, pointing it at that archive. Both methods build the archive
 * name from the version, so they must be given the same version. Failures go to progressTracker
 * with the error flag set, and the method returns false.
 */
namespace Evrelin.Scale.Services.Implementation;

using System.Diagnostics;
using Contracts;
using UpdateOptionsExtensions = Evrelin.Scale.Options.Extensions.UpdateOptionsExtensions;
using Microsoft.Extensions.Options;
using Evrelin.Scale.Enums;
using Evrelin.Scale.Options.Models;
using Results = EvnoLia.Results;

/// <summary>
/// Mock implementation of the <see cref="IDeviceUpdateService{T}"/> for updating the app.
/// </summary>
public class MockUpdateService<T> : UpdateServiceBase, IDeviceUpdateService<T> where T : class
{
    #region Fields

    /// <summary>
    /// These paths are fixed at construction and shared by the download and updater steps.
    /// </summary>
    private readonly string userTemp;
    private readonly string extractLocation;
    private readonly string executableLocation;
    private readonly string updater;

    private readonly IEvnoLiaAppsApiClient<T> evnoLiaAppsApiClient;
    private readonly UpdateOptions updateOptions;

    /// <summary>
    /// Default timeout for running the updater app.
    /// </summary>
    private readonly TimeSpan updaterTimeout = TimeSpan.FromSeconds(5);

    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor that initializes an instance.
    /// </summary>
    public MockUpdateService(
        IDownloadService downloadService,
        IEvnoLiaAppsApiClient<T> evnoLiaAppsApiClient,
        IOptions<UpdateOptions> updateOptions
    ) : base(downloadService)
    {
        this.userTemp = Path.GetTempPath();
        this.extractLocation = Path.Combine(userTemp, "4DScale");
        this.executableLocation = Path.Combine(extractLocation, "Evrelin.Scale.Avalonia.exe");
        // The path is relative to the current working directory, four levels up, and points at a
        // .csproj. Running it therefore needs the source tree and the dotnet SDK.
        this.updater = Path.Combine(Directory.GetCurrentDirectory(), "..\\..\\..\\..\\Evrelin.Scale.Updater\\Evrelin.Scale.Updater.csproj");
        this.evnoLiaAppsApiClient = evnoLiaAppsApiClient;
        this.updateOptions = updateOptions.Value;
    }

    #endregion

    #region <IDeviceUpdateService> implementaiton

    /// <summary>
    /// Retrieves the latest app version release data from the remote source.
    /// </summary>
    public async Task<Results.Result<T>> GetLatestReleaseAsync()
    {
        var response = await evnoLiaAppsApiClient.GetLatestReleaseForKnownAppAsync(updateOptions.ApiUrl, KnownApp.ScaleApp);
        // A failed response is rewrapped with a clearer prefix, keeping its Source.
        return response.IsSuccessful
            ? response
            : Results.ResultFactory.Error<T>($"Could not get the latest app version. {response.Message}", response.Source)
        ;
    }

    /// <summary>
    /// Retrieves a specific app version data from the remote source.
    /// </summary>
    public async Task<Results.Result<T>> GetReleaseAsync(string version)
    {
        var response = await evnoLiaAppsApiClient.GetReleaseForKnownAppByVersionAsync(updateOptions.ApiUrl, KnownApp.ScaleApp, version);
        return response.IsSuccessful
            ? response
            : Results.ResultFactory.Error<T>($"Could not find the desired app version \"{version}\". {response.Message}", response.Source)
        ;
    }

    /// <summary>
    /// Tries to download the update from the remote server, does a few checks locally and reports progress.
    /// </summary>
    public async Task<bool> DownloadUpdateAsync(Uri uri, Version version, Action<string, bool>? progressTracker, CancellationToken token = default)
    {
        try
        {
            // Returns false only when the folder is missing and cannot be created.
            if (!VerifyExtractLocation())
            {
                progressTracker?.Invoke("Download directory (TEMP) was not found in the global env variables!", true);
                return false;
            }

            var file = UpdateOptionsExtensions.UpdateFileNameWithVersion(updateOptions, version);
            var filePath = Path.Combine(extractLocation, file);
            // `is true` treats false (missing or mismatched file) and null (check failed) alike:
            // both fall through to a fresh download.
            if (await downloadService.TryCheckFileLengthAsync(uri, filePath, progressTracker, token) is true)
            {
                return true;
            }

            // Deletes every top-level file in the folder, including a partial archive with the
            // same name, before downloading again. Subdirectories are left alone.
            RemoveOldFiles();
            await downloadService.DownloadFileAsync(uri, filePath, progressTracker, token);
            return true;
        }
        catch (Exception ex)
        {
            // Cancellation and I/O failures, including a failed delete in RemoveOldFiles, all end
            // here as a message plus false.
            progressTracker?.Invoke(ex.Message, true);
            return false;
        }
    }

    /// <summary>
    /// Runs the separate updater app by starting a new process.
    /// </summary>
    public bool StartUpdaterApp(Version version, Action<string, bool>? progressTracker)
    {
        try
        {
            var fileName = Path.Combine(extractLocation, UpdateOptionsExtensions.UpdateFileNameWithVersion(updateOptions, version));
            var startInfo = new ProcessStartInfo
            {
                FileName = "dotnet",
                ArgumentList =
                {
                    "run",
                    "--project", updater,
                    "--archive", fileName,
                    "--target", updateOptions.ExtractTarget,
                    "--location", extractLocation,
                    "--app", executableLocation
                },
                CreateNoWindow = false,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };

            using var process = new Process { StartInfo = startInfo, EnableRaisingEvents = true };
            process.Start();
            var error = "Unknown error";
            // Keeps the last non-blank line of stdout, so a failure message is that line, or
            // "Unknown error" if nothing was printed.
            process.OutputDataReceived += new DataReceivedEventHandler((sender, e) =>
            {
                error = string.IsNullOrWhiteSpace(e.Data) ? error : e.Data;
            });
            process.BeginOutputReadLine();
            // Waits up to 5 seconds. If the updater is still running after that, done is false and
            // the method returns true without knowing the outcome.
            var done = process.WaitForExit(updaterTimeout);
            if (done && process.ExitCode != 0)
            {
                // This exception is caught by the surrounding catch, which turns it into a
                // reported message and a false result.
                throw new ApplicationException($"Error running updater app! Exited with code {process.ExitCode} and message: {error}");
            }

            return true;
        }
        catch (Exception ex)
        {
            progressTracker?.Invoke(ex.Message, true);
            return false;
        }
    }

    #endregion

    #region Internal API

    private bool VerifyExtractLocation()
    {
        if (!Directory.Exists(extractLocation))
        {
            try
            {
                Directory.CreateDirectory(extractLocation);
            }
            catch (Exception)
            {
                return false;
            }
        }

        // True when the folder already existed or was just created.
        return true;
    }

    private void RemoveOldFiles()
    {
        var directoryInfo = new DirectoryInfo(extractLocation);
        directoryInfo.GetFiles().ToList().ForEach(file => file.Delete());
    }

    #endregion
}
