/*
 * Declares the client calls that reach a remote HTTP API: reading a device's state, attaching an
 * image to a stored reading, importing a SellerCloud team account, and looking up orders, products
 * and saved credentials. Every call takes the base URI as an argument and returns a Result.
 */
using Melterex.Rest.ResponseModels;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Rest.ResponseModels;
using EvnoLia.Net.Http.Models;
using EvnoLia.Results;

namespace Evrelin.Scale.ApiClient.Contracts;

public interface IScale4DApiClient
{
	Task<Result<DeviceState>> SaveDeviceStateAsync(string baseUri, AuthToken authToken, string serialNumber, IDictionary<string, string> parameters);

	/// <summary>
	/// Takes no AuthToken, unlike most calls here.
	/// </summary>
	Task<Result> AddImageToStateAsync(string baseUri, string serialNumber, string historicalReadingId, string fileName, Stream imageStream);

	Task<Result<SellerCloudAccount>> ImportSellerCloudTeamAccount(string baseUri, string team, string username, string password);

	Task<Result<IEnumerable<OrderPackage>>> FetchOrderPackagesAsync(string baseUri, AuthToken authToken, string order);

	Task<Result<IEnumerable<ProductByBarcodeMatch>>> FetchProductsByBarcodeAsync(string baseUri, AuthToken authToken, string barcode);

	Task<Result> TestSellerCloudAppIntegrationConfiguredCredentials(string baseUri, AuthToken authToken);
}
