/*
 * Adapts IHttpClientFactory to IHttpFactory, so callers ask GetHttpClient for an HttpClient made
 * by the factory.
 */
using ValbeVan.Common.Desktop.Services;
using System;
using System.Net.Http;

namespace ValbeVan.Sync.Services
{
    public class HttpFactory : IHttpFactory
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public HttpFactory(IHttpClientFactory httpClientFactory)
        {
            // A null factory fails here, at construction, rather than at the first GetHttpClient
            // call.
            _httpClientFactory = httpClientFactory
                ?? throw new ArgumentNullException(nameof(httpClientFactory));
        }

        public HttpClient GetHttpClient()
        {
            return _httpClientFactory.CreateClient();
        }
    }
}
