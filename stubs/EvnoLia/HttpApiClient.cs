// Stand-in for the maker's EvnoLia.Net.Http library (not served): requests to a JSON API under a base URI, answered as results.
using System.Net.Http.Headers;
using EvnoLia.Net.Http.Models;
using EvnoLia.Results;
using Newtonsoft.Json;

namespace EvnoLia.Net.Http.Api;

public interface IHttpApiClient
{
    IHttpApiRequest HttpGet(string path);

    IHttpApiRequest HttpPost(string path, HttpContent? content = null);
}

public interface IHttpApiRequest
{
    IHttpApiRequest AuthorizeWith(AuthToken authToken);

    IHttpApiRequest Request(Action<HttpRequestMessage> configure);

    Task<Result<T>> Result<T>();

    Task<Result> Result();
}

public class HttpApiClient(HttpClient httpClient, string baseUri) : IHttpApiClient
{
    public IHttpApiRequest HttpGet(string path) => Send(HttpMethod.Get, path, null);

    public IHttpApiRequest HttpPost(string path, HttpContent? content = null) => Send(HttpMethod.Post, path, content);

    private HttpApiRequest Send(HttpMethod method, string path, HttpContent? content) =>
        new(httpClient, new HttpRequestMessage(method, $"{baseUri.TrimEnd('/')}/{path.TrimStart('/')}") { Content = content });

    private class HttpApiRequest(HttpClient httpClient, HttpRequestMessage request) : IHttpApiRequest
    {
        public IHttpApiRequest AuthorizeWith(AuthToken authToken) =>
            Request(message => message.Headers.Authorization = new AuthenticationHeaderValue(authToken.Scheme, authToken.Token));

        public IHttpApiRequest Request(Action<HttpRequestMessage> configure)
        {
            configure(request);
            return this;
        }

        public async Task<Result<T>> Result<T>()
        {
            var (result, body) = await SendAsync();

            if (!result.IsSuccessful)
                return ResultFactory.Error<T>(result.Message!, result.Source);

            try
            {
                return ResultFactory.Success(JsonConvert.DeserializeObject<T>(body)!);
            }
            catch (JsonException ex)
            {
                return ResultFactory.Error<T>($"Invalid response: {ex.Message}", result.Source);
            }
        }

        public async Task<Result> Result() => (await SendAsync()).Result;

        // 2xx is success; any other status is an error carrying the status and the response body.
        private async Task<(Result Result, string Body)> SendAsync()
        {
            var source = $"{request.Method} {request.RequestUri}";

            try
            {
                using (request)
                using (var response = await httpClient.SendAsync(request))
                {
                    var body = await response.Content.ReadAsStringAsync();

                    return response.IsSuccessStatusCode
                        ? (ResultFactory.Success(), body)
                        : (ResultFactory.Error($"{(int)response.StatusCode} {response.ReasonPhrase}: {body}", source), body);
                }
            }
            catch (HttpRequestException ex)
            {
                return (ResultFactory.Error(ex.Message, source), string.Empty);
            }
        }
    }
}
