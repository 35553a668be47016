/*
 * Downloads files and JSON data over HTTP through one injected HttpClient, which the constructor
 * reconfigures for every later request. DownloadFileAsync sends a headers-only request to learn
 * the Content-Length, then a second request for the body stream, and hands both to DownloadAsync.
 * DownloadAsync copies the stream to disk in 512 KB chunks and reports progress through the
 * caller's delegate. TryCheckFileLengthAsync compares a local file's length with the remote
 * Content-Length, so a caller can reuse a finished download.
 */
namespace Evrelin.Scale.Services.Implementation;

using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

/// <summary>
/// Simple utility class for performing downloads from the internet.
/// </summary>
public class DownloadService : Contracts.IDownloadService
{
    #region Internal fields

    /// <summary>
    /// 524288 bytes. Serves both as the read chunk size and as the client's cap on response content
    /// it buffers in full.
    /// </summary>
    private const int BUFFER_SIZE = 1024 * 512;
    /// <summary>
    /// Turns byte counts into megabytes for progress text and marks the megabyte boundaries that
    /// limit how often progress is checked.
    /// </summary>
    private const int MB = 1024 * 1024;
    private readonly HttpClient client;

    /// <summary>
    /// 1 day
    /// </summary>
    private readonly TimeSpan timeout = TimeSpan.FromDays(1);

    #endregion

    #region Constructors

    /// <summary>
    /// Constructor that also initializes it.
    /// </summary>
    public DownloadService(HttpClient client)
    {
        // The caller's client is changed in place, so these settings also affect anyone else
        // sharing that instance.
        this.client = client;
        this.client.MaxResponseContentBufferSize = BUFFER_SIZE;
        // One day replaces HttpClient's default 100-second timeout, so a long download is not cut
        // off mid-transfer.
        this.client.Timeout = timeout;
    }

    #endregion

    #region Construction

    /// <inheritdoc/>
    public async Task DownloadFileAsync(Uri url, string localFile, Action<string, bool>? progressTracker, CancellationToken token = default)
    {
        // ResponseHeadersRead returns once the headers arrive, so only the Content-Length is taken
        // here, without reading the body.
        using var fileResponse = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token);
        // Null when the server sends no Content-Length; DownloadAsync then reports megabytes only,
        // with no percentage.
        var totalSize = fileResponse.Content?.Headers?.ContentLength;
        // A separate request streams the body, so the URL is fetched twice.
        using var responseStream = await client.GetStreamAsync(url, token);
        await DownloadAsync(responseStream, localFile, totalSize, progressTracker, token);
    }

    /// <inheritdoc/>
    public async Task<bool?> TryCheckFileLengthAsync(
        Uri url,
        string filePath,
        Action<string, bool>? progressTracker,
        CancellationToken token = default
    )
    {
        var info = new FileInfo(filePath);
        if (!info.Exists)
        {
            return false;
        }

        try
        {
            using var response = await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead, token);
            var length = response.Content?.Headers?.ContentLength;
            // A null remote length never equals a long, so a missing header counts as a mismatch
            // and gives the "partially downloaded" message.
            var exists = length == info.Length;
            progressTracker?.Invoke(exists ? "Found an already downloaded copy of update archive" : "Found partially downloaded copy of update archive; will be discarded", false);
            return exists;
        }
        catch (Exception ex)
        {
            progressTracker?.Invoke($"Error while checking local downloaded copy of update archive: {ex.Message}", true);
            // Null means the check itself failed, which callers can tell apart from false (file
            // missing or length mismatch).
            return null;
        }
    }

    /// <inheritdoc/>
    public async Task<T?> GetAppsDataAsync<T>(Uri url, CancellationToken token = default)
    {
        // The whole body is read into a string before being deserialized into T.
        var data = await client.GetStringAsync(url, token);
        return JsonConvert.DeserializeObject<T>(data);
    }

    /// <summary>
    /// Main code that performs the download, given a readable stream, a path to write to, and a delegate
    /// handling the progress tracking if any.
    /// </summary>
    private async Task DownloadAsync(Stream responseStream, string localFile, double? totalSize, Action<string, bool>? progressTracker, CancellationToken token)
    {
        using (Stream streamToWriteTo = File.OpenWrite(localFile))
        {
            byte[] downloadBuffer = new byte[BUFFER_SIZE]; // 0.5 MB
            int bytesSize = await responseStream.ReadAsync(downloadBuffer, 0, BUFFER_SIZE, token);
            var fileSize = 0L;
            int? percent = null;
            while (bytesSize > 0)
            {
                // Length is read before the current chunk is written, so progress counts only the
                // bytes already on disk.
                fileSize = streamToWriteTo.Length;
                long mb = fileSize / MB;
                // Progress is checked only in the first half of each megabyte. Full 512 KB reads
                // give sizes 0, 0.5 MB, 1 MB and so on, which always pass. After short reads, a
                // size of 1.6 MB leaves 0.6 MB over the boundary and is skipped.
                if (fileSize % MB <= BUFFER_SIZE)
                {
                    // When totalSize is null, both progress and value become null. Otherwise 3 MB
                    // of 12 MB gives 0.25, and value is 25.
                    var progress = (double)fileSize / totalSize;
                    var value = (int?)(progress * 100);
                    if (totalSize == null)
                    {
                        progressTracker?.Invoke($"Downloading update... {mb:N0} MB so far", false);
                    }
                    else if (value != percent)
                    {
                        var total = (double)totalSize / MB;
                        progressTracker?.Invoke($"Downloading update... {value} % ({mb:N0} of {total:N0} MB)", false);
                        percent = value;
                    }
                }

                streamToWriteTo.Write(downloadBuffer, 0, bytesSize);
                bytesSize = await responseStream.ReadAsync(downloadBuffer, 0, BUFFER_SIZE, token);
            }

            // Sent once the read returns 0. Because the size is sampled before each write, the
            // last percentage reported can be below 100.
            progressTracker?.Invoke("Finished downloading update.", false);
        }
    }

    #endregion
}
