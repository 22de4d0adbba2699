/*
 * Turns an HTTP response into either the response itself or an ApiFetchException that carries the
 * error body, and reads successful bodies as text. EnsureSuccessAndReturnResponse is the gate. On
 * a non-success status it gets the body through TryReadErrorContent, which falls back to a status
 * line if the content has already been disposed. OperationResult pairs a success flag with a value
 * and leaves the value at its default on failure.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValbeVan.Common.Desktop.Services
{
    internal struct OperationResult<T>
    {
        public bool Success { get; }
        public T Value { get; }
        
        private OperationResult(bool success, T value)
        {
            Success = success;
            Value = value;
        }
        
        public static OperationResult<T> CreateSuccess(T value) => new OperationResult<T>(true, value);
        public static OperationResult<T> CreateFailure() => new OperationResult<T>(false, default(T));
    }

    internal class HttpResponseHandler
    {
        public async Task<HttpResponseMessage> EnsureSuccessAndReturnResponse(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                var errorContent = await TryReadErrorContent(response);
                throw new ApiFetchException(response, errorContent, null);
            }
            return response;
        }

        public async Task<string> ReadResponseContentAsync(HttpResponseMessage response)
        {
            return await response.Content.ReadAsStringAsync();
        }

        private async Task<string> TryReadErrorContent(HttpResponseMessage response)
        {
            try 
            {
                return await response.Content.ReadAsStringAsync();
            }
            catch (ObjectDisposedException)
            {
                // For example, a 404 with reason "Not Found" yields "HTTP 404 Not Found".
                return $"HTTP {(int)response.StatusCode} {response.ReasonPhrase}";
            }
        }
    }
}
