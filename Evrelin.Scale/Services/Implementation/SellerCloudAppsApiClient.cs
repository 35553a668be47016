/*
 * Fetches release data for a known app from a releases API, with the base address supplied on each
 * call. Each call wraps the shared HttpClient in a new HttpApiClient for that base, sends a GET to
 * releases/{app}/latest or releases/{app}/{version}, and returns the response as a Result of T.
 */
using Evrelin.Scale.Enums;
using Evrelin.Scale.Services.Contracts;
using EvnoLia.Net.Http.Api;
using EvnoLia.Results;

namespace Evrelin.Scale.Services.Implementation;

public class SellerCloudAppsApiClient<T> : IEvnoLiaAppsApiClient<T> where T : class
{
    private readonly HttpClient httpClient;

    public SellerCloudAppsApiClient(HttpClient httpClient)
    {
        this.httpClient = httpClient;
    }

    public async Task<Result<T>> GetLatestReleaseForKnownAppAsync(string baseUri, KnownApp app)
    {
        var apiClient = ConstructApiClient(baseUri);
        return await apiClient.HttpGet($"releases/{app}/latest").Result<T>();
    }

    public async Task<Result<T>> GetReleaseForKnownAppByVersionAsync(string baseUri, KnownApp app, string version)
    {
        var apiClient = ConstructApiClient(baseUri);
        return await apiClient.HttpGet($"releases/{app}/{version}").Result<T>();
    }

    #region Helpers

    /// <summary>
    /// A new wrapper is built for each call, so calls with different base addresses can share one
    /// HttpClient.
    /// </summary>
    private IHttpApiClient ConstructApiClient(string baseUri)
    {
        return new HttpApiClient(httpClient, baseUri);
    }

    #endregion
}
