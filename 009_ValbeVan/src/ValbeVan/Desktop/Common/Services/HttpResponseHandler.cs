/*
 * Turns a non-success HTTP response into an ApiFetchException that carries the response body, and
 * passes successful responses through unchanged. ReadResponseContentAsync separately reads a body
 * as a string.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValbeVan.Desktop.Common.Services
{
    internal class HttpResponseHandler
    {
        public async Task<HttpResponseMessage> EnsureSuccessAndReturnResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                var errorContent = await TryReadErrorContent(response);
                throw new ApiFetchException(response, errorContent);
            }
            return response;
        }

        public async Task<string> ReadResponseContentAsync(HttpResponseMessage response)
        {
            return await response.Content.ReadAsStringAsync();
        }

        /// <summary>
        /// Reads the body for the error message, falling back to the status line if the content has
        /// already been disposed.
        /// </summary>
        private async Task<string> TryReadErrorContent(HttpResponseMessage response)
        {
            try
            {
                return await response.Content.ReadAsStringAsync();
            }
            catch (ObjectDisposedException)
            {
                // For a 404 response this yields text such as "HTTP 404 Not Found".
                return $"HTTP {(int)response.StatusCode} {response.ReasonPhrase}";
            }
        }
    }
}
