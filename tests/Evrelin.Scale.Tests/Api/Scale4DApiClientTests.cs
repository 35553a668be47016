using System.Net;
using System.Text;
using EvnoLia.Net.Http.Models;
using Evrelin.Scale.ApiClient.Implementation;
using Melterex.Enums;
using Newtonsoft.Json.Linq;

namespace Evrelin.Scale.Tests.Api;

public class Scale4DApiClientTests
{
    private const string BaseUri = "http://127.0.0.1:9/api/";

    private static readonly AuthToken Token = new("Bearer", "key-1");

    private readonly Handler handler = new();

    private Scale4DApiClient Client => new(new HttpClient(handler));

    [Fact]
    public async Task Save_device_state_gets_the_last_state_route_with_the_parameters_and_the_token()
    {
        handler.Respond(HttpStatusCode.OK, """{"id":"state-7"}""");

        var result = await Client.SaveDeviceStateAsync(BaseUri, Token, "SN1",
            new Dictionary<string, string> { ["weightUnit"] = "Pounds", ["order"] = "A&B 1" });

        Assert.Equal("GET http://127.0.0.1:9/api/devices/SN1/last-state?weightUnit=Pounds&order=A%26B+1", handler.Line);
        Assert.Equal("Bearer key-1", handler.Authorization);
        Assert.True(result.IsSuccessful);
        Assert.Equal("state-7", result.Data.Id);
    }

    [Fact]
    public async Task Order_packages_are_fetched_for_the_order()
    {
        handler.Respond(HttpStatusCode.OK, """[{"id":11},{"id":12}]""");

        var result = await Client.FetchOrderPackagesAsync(BaseUri, Token, "#1001");

        Assert.Equal("GET http://127.0.0.1:9/api/app-integrations/sellercloud/orders/%231001/packages", handler.Line);
        Assert.Equal("Bearer key-1", handler.Authorization);
        Assert.Equal([11, 12], result.Data.Select(package => package.ID));
    }

    [Fact]
    public async Task Products_by_barcode_decode_the_barcode_and_read_the_match()
    {
        handler.Respond(HttpStatusCode.OK, """[{"sku":"SKU-1","productName":"Box","barcodeKind":"Upc","productUnits":2}]""");

        var result = await Client.FetchProductsByBarcodeAsync(BaseUri, Token, "0123%20456/");

        Assert.Equal("GET http://127.0.0.1:9/api/app-integrations/sellercloud/products/by-barcode/0123%20456", handler.Line);
        Assert.Equal("Bearer key-1", handler.Authorization);
        var match = Assert.Single(result.Data);
        Assert.Equal(("SKU-1", BarcodeKind.Upc, 2), (match.Sku, match.BarcodeKind, match.ProductUnits));

        var empty = await Client.FetchProductsByBarcodeAsync(BaseUri, Token, " ");
        Assert.False(empty.IsSuccessful);
        Assert.Equal(1, handler.Calls);

        // A barcode holding characters that mean something in a URL stays one path segment.
        await Client.FetchProductsByBarcodeAsync(BaseUri, Token, "A/B?C#1%");
        Assert.Equal("GET http://127.0.0.1:9/api/app-integrations/sellercloud/products/by-barcode/A%2FB%3FC%231%25", handler.Line);
    }

    [Fact]
    public async Task Credentials_test_fails_with_the_status_and_body_on_a_4xx()
    {
        handler.Respond(HttpStatusCode.Unauthorized, "api key revoked");

        var result = await Client.TestSellerCloudAppIntegrationConfiguredCredentials(BaseUri, Token);

        Assert.Equal("GET http://127.0.0.1:9/api/app-integrations/sellercloud/accounts/credentials/configured/test", handler.Line);
        Assert.Equal("Bearer key-1", handler.Authorization);
        Assert.False(result.IsSuccessful);
        Assert.Contains("401", result.Message);
        Assert.Contains("api key revoked", result.Message);
    }

    [Fact]
    public async Task Add_image_posts_the_file_as_multipart_form_data()
    {
        handler.Respond(HttpStatusCode.NoContent, "");

        var result = await Client.AddImageToStateAsync(BaseUri, "SN1", "reading-3", "shot.jpg", new MemoryStream([1, 2, 3]));

        Assert.Equal("POST http://127.0.0.1:9/api/devices/SN1/reading-3/images", handler.Line);
        Assert.Contains("name=imageFile", handler.Body);
        Assert.Contains("filename=shot.jpg", handler.Body);
        Assert.Contains("\u0001\u0002\u0003", handler.Body);
        Assert.True(result.IsSuccessful);
    }

    [Fact]
    public async Task Import_account_posts_the_credentials_as_json_and_reads_the_account()
    {
        handler.Respond(HttpStatusCode.Created, """{"team":"acme","importedBy":"ann"}""");

        var result = await Client.ImportSellerCloudTeamAccount(BaseUri, "acme", "ann", "secret");

        Assert.Equal("POST http://127.0.0.1:9/api/accounts/sellercloud", handler.Line);
        Assert.True(JToken.DeepEquals(JObject.Parse("""{"team":"acme","username":"ann","password":"secret"}"""), JObject.Parse(handler.Body)));
        Assert.Equal(("acme", "ann"), (result.Data.Team, result.Data.ImportedBy));
    }

    private class Handler : HttpMessageHandler
    {
        private HttpStatusCode status;
        private string responseBody = "";

        public string? Line { get; private set; }
        public string? Authorization { get; private set; }
        public string Body { get; private set; } = "";
        public int Calls { get; private set; }

        public void Respond(HttpStatusCode statusCode, string body) => (status, responseBody) = (statusCode, body);

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            Calls++;
            Line = $"{request.Method} {request.RequestUri!.AbsoluteUri}";
            Authorization = request.Headers.Authorization?.ToString();
            Body = request.Content is null ? "" : Encoding.Latin1.GetString(await request.Content.ReadAsByteArrayAsync(cancellationToken));

            return new HttpResponseMessage(status) { Content = new StringContent(responseBody) };
        }
    }
}
