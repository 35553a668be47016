/*
 * Fetches release data for a known app from a CDN API and returns it as CdnApiRelease results.
 * Each call builds an HttpApiClient over the shared HttpClient and the given base address. It
 * sends a GET to apps/{app} for the latest release or to apps/{app}/{version} for a specific one.
 * The app enum is written into the path by its name.
 */
using Evrelin.Scale.Enums;
using Evrelin.Scale.Services.Contracts;
using Evrelin.Scale.Services.Models;
using EvnoLia.Net.Http.Api;
using EvnoLia.Results;

namespace Evrelin.Scale.Services.Implementation;

public class SellerHardwareCdnApiClient : IEvnoLiaAppsApiClient<CdnApiRelease>
{
    private readonly HttpClient httpClient;

    public SellerHardwareCdnApiClient(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    public async Task<Result<CdnApiRelease>> GetLatestReleaseForKnownAppAsync(string baseUri, KnownApp app)
    {
        var apiClient = ConstructApiClient(baseUri);
        return await apiClient.HttpGet($"apps/{app}").Result<CdnApiRelease>();
    }

    public async Task<Result<CdnApiRelease>> GetReleaseForKnownAppByVersionAsync(string baseUri, KnownApp app, string version)
    {
        var apiClient = ConstructApiClient(baseUri);
        return await apiClient.HttpGet($"apps/{app}/{version}").Result<CdnApiRelease>();
    }

    #region Helpers

    private IHttpApiClient ConstructApiClient(string baseUri)
    {
        return new HttpApiClient(httpClient, baseUri);
    }

    #endregion
}
