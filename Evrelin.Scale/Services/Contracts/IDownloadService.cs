/*
 * Declares cancellable download operations: saving a URL to a local file, checking a file's
 * length, and reading typed data, with progress reported through a callback.
 */
using System;
using System.Threading.Tasks;
using System.Threading;

namespace Evrelin.Scale.Services.Contracts;

public interface IDownloadService
{
    public Task DownloadFileAsync(Uri url, string localFile, Action<string, bool> progressTracker, CancellationToken token = default);
    /// <summary>
    /// The nullable bool lets implementations return null as a third outcome besides true and
    /// false.
    /// </summary>
    public Task<bool?> TryCheckFileLengthAsync(Uri url, string filePath, Action<string, bool> progressTracker, CancellationToken token = default);
    public Task<T> GetAppsDataAsync<T>(Uri url, CancellationToken token = default);
}
