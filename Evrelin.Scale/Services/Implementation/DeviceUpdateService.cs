/*
 * Looks up WeightAndCubingApp releases at the configured API URL, downloads an update archive into
 * the download directory and launches an external updater on it. A release is found first through
 * GetLatestReleaseAsync or GetReleaseAsync. DownloadUpdateAsync then stores the archive under a
 * file name built from the version. StartUpdaterApp must get that same version so it rebuilds the
 * same archive path. Download and launch failures are not thrown: the message goes to
 * progressTracker with true as its flag, and the method returns false.
 */
using Evrelin.Scale.Enums;
using Evrelin.Scale.Options.Models;
using Microsoft.Extensions.Options;
using EvnoLia.Results;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evrelin.Scale.Services.Contracts;
using System.Diagnostics;
using System.IO;
using Evrelin.Scale.Options.Extensions;

namespace Evrelin.Scale.Services.Implementation
{
    public class DeviceUpdateService<T> : UpdateServiceBase, IDeviceUpdateService<T> where T : class
    {
        private readonly IEvnoLiaAppsApiClient<T> sellerCloudAppsApiClient;
        private readonly UpdateOptions updateOptions;
        /// <summary>
        /// Bounded wait for the updater process; if it is still running after two seconds, the
        /// launch counts as successful and no exit code is checked.
        /// </summary>
        private readonly TimeSpan updaterTimeout = TimeSpan.FromSeconds(2);

        public DeviceUpdateService(IDownloadService downloadService, IEvnoLiaAppsApiClient<T> sellerCloudAppsApiClient, IOptions<UpdateOptions> updateOptions) : base(downloadService)
        {
            this.sellerCloudAppsApiClient = sellerCloudAppsApiClient;
            this.updateOptions = updateOptions.Value;
        }

        public async Task<Result<T>> GetLatestReleaseAsync()
        {
            Result<T> response = await sellerCloudAppsApiClient.GetLatestReleaseForKnownAppAsync(baseUri: updateOptions.ApiUrl, app: KnownApp.WeightAndCubingApp);

            if (!response.IsSuccessful)
            {
                // Adds context to the message and keeps the client's Source.
                return ResultFactory.Error<T>($"Could not get the latest app version. {response.Message}", source: response.Source);
            }

            return response;
        }

        public async Task<Result<T>> GetReleaseAsync(string version)
        {
            Result<T> response = await sellerCloudAppsApiClient.GetReleaseForKnownAppByVersionAsync(baseUri: updateOptions.ApiUrl, app: KnownApp.WeightAndCubingApp, version: version);

            if (!response.IsSuccessful)
            {
                return ResultFactory.Error<T>(message: $"Could not find the desired app version \"{version}\". {response.Message}", source: response.Source);
            }

            return response;
        }

        public async Task<bool> DownloadUpdateAsync(Uri uri, Version version, Action<string, bool> progressTracker, CancellationToken token = default)
        {
            try
            {
                if (!Directory.Exists(updateOptions.DownloadDirectory))
                {
                    Directory.CreateDirectory(updateOptions.DownloadDirectory);
                }

                string filePath = Path.Combine(updateOptions.DownloadDirectory, updateOptions.UpdateFileNameWithVersion(version));

                // Only a true result keeps the existing file and skips both cleanup and download;
                // any other result goes on to a fresh download.
                if (await downloadService.TryCheckFileLengthAsync(url: uri, filePath: filePath, progressTracker: progressTracker, token: token) is true)
                {
                    return true;
                }

                // Cleanup runs before the download, so any earlier file at filePath is deleted
                // along with the rest of the directory. A cleanup error is reported but does not
                // stop the download.
                RemoveOldFiles(progressTracker);

                await downloadService.DownloadFileAsync(url: uri, localFile: filePath, progressTracker: progressTracker, token: token);

                return true;
            }
            catch (Exception ex)
            {
                progressTracker?.Invoke(ex.Message, true);

                return false;
            }
        }

        public bool StartUpdaterApp(Version version, Action<string, bool> progressTracker)
        {
            try
            {
                // ArgumentList passes each value as its own argument, so paths with spaces need no
                // manual quoting. The archive path must match the one DownloadUpdateAsync wrote
                // for the same version.
                ProcessStartInfo startInfo = new ProcessStartInfo
                {
                    FileName = updateOptions.UpdateApp,
                    ArgumentList =
                    {
                        "--archive",
                        Path.Combine(updateOptions.DownloadDirectory, updateOptions.UpdateFileNameWithVersion(version)),
                        "--target",
                        updateOptions.ExtractTarget,
                        "--location",
                        updateOptions.ExtractLocation,
                        "--app",
                        updateOptions.App
                    },
                    CreateNoWindow = false,
                    UseShellExecute = false,
                    RedirectStandardOutput = true
                };

                using (Process process = new Process
                {
                    StartInfo = startInfo,
                    EnableRaisingEvents = true
                })
                {
                    process.Start();

                    string error = "Unknown error";

                    // Keeps the last non-blank stdout line as the error text; blank lines leave
                    // the earlier value, which starts as "Unknown error".
                    process.OutputDataReceived += new DataReceivedEventHandler(delegate (object sender, DataReceivedEventArgs e)
                    {
                        error = string.IsNullOrWhiteSpace(e.Data) ? error : e.Data;
                    });

                    process.BeginOutputReadLine();

                    // Failure means exiting within the timeout with a non-zero code. For example,
                    // exit code 3 after one second throws with code 3 and the last output line.
                    // Exiting with 0, or still running after two seconds, returns true.
                    if (process.WaitForExit(updaterTimeout) && process.ExitCode != 0)
                    {
                        throw new ApplicationException(message: $"Error running updater app! Exited with code {process.ExitCode} and message: {error}");
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                progressTracker?.Invoke(ex.Message, true);

                return false;
            }
        }

        /// <summary>
        /// Deletes every subdirectory recursively, then every file. The first exception stops the
        /// remaining deletions and is reported rather than thrown.
        /// </summary>
        private void RemoveOldFiles(Action<string, bool> progressTracker)
        {
            try
            {
                new DirectoryInfo(path: updateOptions.DownloadDirectory).GetDirectories().ToList().ForEach(directory => directory.Delete(recursive: true));
                new DirectoryInfo(path: updateOptions.DownloadDirectory).GetFiles().ToList().ForEach(file => file.Delete());
            }
            catch (Exception ex)
            {
                progressTracker?.Invoke($"An error occurred when tried to remove old files. {ex.Message}", true);
            }
        }
    }
}
