/*
 * Base for update services. It holds a download service and retrieves typed app data from a URL
 * through it, passing the cancellation token along.
 */
using Evrelin.Scale.Services.Contracts;

namespace Evrelin.Scale.Services.Implementation;

public abstract class UpdateServiceBase
{
    protected readonly IDownloadService downloadService;
    
    protected UpdateServiceBase(IDownloadService downloadService)
    {
        this.downloadService = downloadService;
    }
    
    public async Task<T?> CheckForUpdateAsync<T>(Uri url, CancellationToken token = default)
    {
        return await downloadService.GetAppsDataAsync<T>(url, token);
    }
}
