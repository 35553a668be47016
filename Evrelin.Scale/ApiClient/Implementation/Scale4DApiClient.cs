/*
 * Sends each API call through a fresh HttpApiClient that wraps the one injected HttpClient and the
 * base URI given to that call. Most calls attach an AuthToken. The image upload and the account
 * import send none. Request bodies are built here as multipart form data or JSON and disposed once
 * the awaited call returns. Path values are inserted into the route template, and the order and
 * barcode values are escaped first.
 */
using System.Text;
using Melterex.Rest.ResponseModels;
using Evrelin.Scale.ApiClient.Contracts;
using Evrelin.Scale.ApiClient.Extensions;
using Evrelin.Scale.Core.Records;
using Evrelin.Scale.Rest.ResponseModels;
using EvnoLia.Net.Http.Api;
using EvnoLia.Net.Http.Models;
using EvnoLia.Results;

namespace Evrelin.Scale.ApiClient.Implementation;

public class Scale4DApiClient(HttpClient httpClient) : IScale4DApiClient
{
	/// <summary>
	/// Shared by every client that ConstructApiClient creates.
	/// </summary>
	private readonly HttpClient httpClient = httpClient;

	public async Task<Result<DeviceState>> SaveDeviceStateAsync(
		string baseUri,
		AuthToken authToken,
		string serialNumber,
		IDictionary<string, string> parameters)
	{
		// An empty dictionary adds nothing to the path, so the route ends at "last-state".
		var result = await ConstructApiClient(baseUri)
			.HttpGet($"devices/{serialNumber}/last-state{parameters.ToUrlParameterString()}")
			.AuthorizeWith(authToken)
			.Result<DeviceState>();

		return result;
	}

	public async Task<Result> AddImageToStateAsync(
		string baseUri,
		string serialNumber,
		string historicalReadingId,
		string fileName,
		Stream imageStream)
	{
		// Both contents are disposed only after the awaited request completes.
		using var streamContent = new StreamContent(imageStream);

		// The image goes in a form field named "imageFile" under the given file name.
		using var formDataContent = new MultipartFormDataContent
		{
			{ streamContent, "imageFile", fileName }
		};

		var result = await ConstructApiClient(baseUri)
			.HttpPost($"devices/{serialNumber}/{historicalReadingId}/images", formDataContent)
			.Request
			(
				request => request.Content = formDataContent
			)
			.Result();


		return result;
	}

	public async Task<Result<SellerCloudAccount>> ImportSellerCloudTeamAccount(string baseUri, string team, string username, string password)
	{
		var apiClient = ConstructApiClient(baseUri);

		// Serialized with property names team, username and password.
		var json = Newtonsoft.Json.JsonConvert.SerializeObject(new
		{
			team,
			username,
			password
		});

		using var stringContent = new StringContent(json, Encoding.UTF8, "application/json");

		var result = await apiClient
			.HttpPost($"accounts/sellercloud")
			.Request(request => request.Content = stringContent)
			.Result<SellerCloudAccount>();

		return result;

	}

	public async Task<Result<IEnumerable<OrderPackage>>> FetchOrderPackagesAsync(string baseUri, AuthToken authToken, string order)
	{
		// A null or whitespace order escapes to null, which interpolates as empty and gives
		// "orders//packages".
		var result = await ConstructApiClient(baseUri)
			.HttpGet($"app-integrations/sellercloud/orders/{order.UriEncode()}/packages")
			.AuthorizeWith(authToken)
			.Result<IEnumerable<OrderPackage>>();

		return result;
	}

	public async Task<Result<IEnumerable<ProductByBarcodeMatch>>> FetchProductsByBarcodeAsync(string baseUri, AuthToken authToken, string barcode)
	{
		var apiClient = ConstructApiClient(baseUri);

		// Decode any pre-encoded barcode
		var decodedBarcode = barcode.UriDecodeCatchAllParameter();
		// Null, empty or whitespace barcodes return an error without sending a request.
		if (decodedBarcode == null)
		{
			return ResultFactory.Error<IEnumerable<ProductByBarcodeMatch>>("No barcode provided.");
		}

		// The value is decoded and then escaped again, so "12%2F34/" is sent as "12%2F34" and is
		// never double-encoded.
		var result = await apiClient
			.HttpGet($"app-integrations/sellercloud/products/by-barcode/{decodedBarcode.UriEncode()}")
			.AuthorizeWith(authToken)
			.Result<IEnumerable<ProductByBarcodeMatch>>();

		return result;
	}

	public async Task<Result> TestSellerCloudAppIntegrationConfiguredCredentials(string baseUri, AuthToken authToken)
	{
		var result = await ConstructApiClient(baseUri)
			.HttpGet("app-integrations/sellercloud/accounts/credentials/configured/test")
			.AuthorizeWith(authToken)
			.Result();

		return result;
	}

	/// <summary>
	/// A new wrapper for each call, so the base URI can differ per call while the HttpClient is
	/// reused.
	/// </summary>
	private EvnoLia.Net.Http.Api.IHttpApiClient ConstructApiClient(string baseUri)
	{
		return new EvnoLia.Net.Http.Api.HttpApiClient(this.httpClient, baseUri);
	}

	/// <summary>
	/// Builds a JSON body holding the id, the dimensions unit with x, y and z, and the weight unit
	/// and value. The caller owns the returned content.
	/// </summary>
	private StringContent ResolveMeasurementsStringContent(
		string id,
		Weight weight,
		Dimensions dimensions)
	{
		var json = Newtonsoft.Json.JsonConvert.SerializeObject(new
		{
			id,
			dimensions = new
			{
				unit = dimensions.Unit,
				x = dimensions.X,
				y = dimensions.Y,
				z = dimensions.Z
			},
			weight = new
			{
				unit = weight.Unit,
				value = weight.Value
			},
		});

		var stringContent = new StringContent(json, Encoding.UTF8, "application/json");

		return stringContent;
	}
}
