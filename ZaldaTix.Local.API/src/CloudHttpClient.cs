/*
 * Wraps JSON GET, POST and PUT calls against one cloud API base address taken from configuration.
 * The address is read once per instance from an options snapshot. Each call builds and disposes
 * its own HttpClient with that base address, so request URLs resolve relative to it.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using System;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace ZaldaTix.Local.API
{
    public class CloudHttpClient : ICloudHttpClient
    {
        private readonly string _cloudAPIURL;

        /// <summary>
        /// IOptionsSnapshot is scoped, which matches the scoped registration. The address is only
        /// parsed into a Uri per call, so a missing or malformed value fails on first use rather
        /// than here.
        /// </summary>
        public CloudHttpClient(IOptionsSnapshot<CloudApiSetting> cloudApiSetting)
        {
            this._cloudAPIURL = cloudApiSetting.Value.URL;
        }

        public async Task<T> GetAsync<T>(string requestURL)
        {
            using var httpClient = new System.Net.Http.HttpClient() { BaseAddress = new Uri(_cloudAPIURL) };
            // GetFromJsonAsync throws HttpRequestException on a non-success status, so no explicit
            // status check is needed.
            return await httpClient.GetFromJsonAsync<T>(requestURL);
        }

        public async Task<TOutput> PostAsync<T, TOutput>(string requestURL, T param)
        {
            using var httpClient = new System.Net.Http.HttpClient() { BaseAddress = new Uri(_cloudAPIURL) };
            using var response = await httpClient.PostAsJsonAsync<T>(requestURL, param);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<TOutput>();
        }

        public async Task PostAsync(string requestURL)
        {
            using var httpClient = new System.Net.Http.HttpClient() { BaseAddress = new Uri(_cloudAPIURL) };
            using var response = await httpClient.PostAsJsonAsync(requestURL, "");
            response.EnsureSuccessStatusCode();
        }

        public async Task PutAsync<T>(string requestURL, T param)
        {
            using var httpClient = new System.Net.Http.HttpClient() { BaseAddress = new Uri(_cloudAPIURL) };
            using var response = await httpClient.PutAsJsonAsync<T>(requestURL, param);
            response.EnsureSuccessStatusCode();
        }
    }
}
