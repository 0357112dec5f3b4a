// Stands in for the cloud API client's ApiClient (a generated HTTP client of the cloud server, not served here): posts JSON to BasePath.
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ZaldaTix.CloudAPI.Client.Client
{
    public static class ApiClient
    {
        private static readonly HttpClient HttpClient = new HttpClient();

        /// <summary>A reply other than 2xx throws HttpRequestException.</summary>
        public static async Task PostJsonAsync<T>(Configuration configuration, string path, T body)
        {
            var response = await HttpClient.PostAsJsonAsync(configuration.BasePath.TrimEnd('/') + path, body);
            response.EnsureSuccessStatusCode();
        }
    }
}
