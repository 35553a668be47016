using Evrelin.Scale.Enums;
using Evrelin.Scale.Services.Contracts;
using SellerCloud.Net.Http.Api;
using SellerCloud.Net.Http.Api.Extensions;
using SellerCloud.Results.Http.Extensions;
using SellerCloud.Results.Extensions;
using SellerCloud.Results;

namespace Evrelin.Scale.Services.Implementation;

public class SellerCloudAppsApiClient<T> : ISellerCloudAppsApiClient<T> where T : class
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

    private IHttpApiClient ConstructApiClient(string baseUri)
    {
        return new HttpApiClient(httpClient, baseUri);
    }

    #endregion
}
