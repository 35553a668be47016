/*
 * Contract for fetching the latest or a specific release, downloading an update with a progress
 * callback, and starting the updater app for a given version.
 */
using EvnoLia.Results;

namespace Evrelin.Scale.Services.Contracts;

public interface IDeviceUpdateService<T> where T : class
{
    Task<Result<T>> GetLatestReleaseAsync();
    Task<Result<T>> GetReleaseAsync(string version);
    Task<bool> DownloadUpdateAsync(Uri uri, Version version, Action<string, bool> progressTracker, CancellationToken token = default);
    bool StartUpdaterApp(Version version, Action<string, bool> progressTracker);
}
