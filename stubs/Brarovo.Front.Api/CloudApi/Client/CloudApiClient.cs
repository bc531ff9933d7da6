// Stand-in for the Front API's cloud API client: posts the request as JSON to the cloud's base
// address, which the environment variable CLOUD_API_BASE_URL gives (this machine by default).
using System;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace Brarovo.Front.Api.CloudApi.Client
{
    public class CloudApiClient
    {
        public const string BaseUrlVariable = "CLOUD_API_BASE_URL";
        private const string DefaultBaseUrl = "http://127.0.0.1:5100";
        private static readonly HttpClient Http = new HttpClient();

        public TResponse CallWeb<TRequest, TResponse>(string route, TRequest request, TimeSpan? timeout,
            Func<string, TResponse> parser)
        {
            var url = (Environment.GetEnvironmentVariable(BaseUrlVariable) ?? DefaultBaseUrl).TrimEnd('/') + route;
            try
            {
                using var cancellation = new CancellationTokenSource(timeout ?? TimeSpan.FromSeconds(30));
                using var content = new StringContent(JsonSerializer.Serialize(request), Encoding.UTF8, "application/json");
                using var response = Http.PostAsync(url, content, cancellation.Token).GetAwaiter().GetResult();
                var text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                if (!response.IsSuccessStatusCode)
                {
                    throw new CloudApiClientException($"{url} answered {(int)response.StatusCode}.");
                }

                return parser(text);
            }
            catch (Exception e) when (e is not CloudApiClientException)
            {
                throw new CloudApiClientException($"Call to {url} failed: {e.Message}", e);
            }
        }
    }
}
