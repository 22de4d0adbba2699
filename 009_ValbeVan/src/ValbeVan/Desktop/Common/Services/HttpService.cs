/*
 * Sends GET and POST requests over an ordered list of endpoints, each of which has an HTTPS and an
 * HTTP address, and returns the first result that comes back without an exception. Fetch and Send
 * each create one HttpClient from the factory and add the "key" header and any caller headers to
 * it. They then walk the URL list, calling TryFetch or TrySend, which turn exceptions into failed
 * OperationResults. HandleException records each distinct error message so that an ApiException
 * can report them all once every address has failed. JSON.NET serializes request bodies and
 * deserializes response bodies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Exceptions;
using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Desktop.Services;

namespace ValbeVan.Desktop.Common.Services
{
    public class HttpService : IHttpService
    {
        /// <summary>
        /// Supplies a new HttpClient for each Fetch or Send call; that call disposes the client
        /// when it finishes.
        /// </summary>
        private readonly IHttpFactory _httpClientFactory;
        /// <summary>
        /// Shared by every request for the lifetime of this service; it reads response bodies and
        /// checks responses before they are returned.
        /// </summary>
        private readonly HttpResponseHandler _responseHandler;

        public HttpService(IHttpFactory httpClientFactory)
        {
            _httpClientFactory = httpClientFactory ?? throw new ArgumentNullException(nameof(httpClientFactory));
            _responseHandler = new HttpResponseHandler();
        }

        public async Task<TEntity> Fetch<TEntity>(params AppURL[] urlList)
        {
            // Passes the array as the enumerable overload with no logger and no extra headers.
            return await Fetch<TEntity>(urlList, logger: null);
        }

        public async Task<TEntity> Fetch<TEntity>(IEnumerable<AppURL> urlList, IFileLogger logger = null, Dictionary<string, string> additionalHeaders = null)
        {
            using (var httpClient = _httpClientFactory.GetHttpClient())
            {
                // Headers go on DefaultRequestHeaders, so every attempt in the loop below carries
                // them.
                ConfigureHttpClient(httpClient, additionalHeaders);
                // Maps each exception message to its "subdomain: message" text; HandleException
                // fills it and it becomes the ApiException payload.
                var errors = new Dictionary<string, string>();

                foreach (var url in urlList)
                {
                    // For each AppURL the HTTPS address is always tried before the HTTP one; the
                    // next AppURL is tried only after both fail.
                    var response = await TryFetch<TEntity>(url: url.HTTPS, connectionType: "secure connection", httpClient: httpClient, logger: logger, errors: errors);
                    if (response.Success)
                    {
                        return response.Value; //stop trying
                    }

                    response = await TryFetch<TEntity>(url: url.HTTP, connectionType: "normal connection", httpClient: httpClient, logger: logger, errors: errors);
                    if (response.Success)
                    {
                        return response.Value; //stop trying
                    }
                }
                //Error message couldnt contact remote server
                throw new ApiException(errors.Values.ToList());
            }
        }

        /// <summary>
        /// JSON.NET: https://support.microsoft.com/en-ca/help/3025011/-unexpected-character-encountered-while-parsing-value-error-occurs-o
        /// </summary>
        public async Task<TEntity> FetchAsync<TEntity>(string requestUrl, HttpClient httpClient)
        {
            // Any exception from the request, the response handler or deserialization propagates
            // to the caller; TryFetch is what turns it into a failure.
            var response = await FetchStringAsync(requestUrl, httpClient);
            return await GetResponseContentAsync<TEntity>(response);
        }

        public async Task<TEntity> GetResponseContentAsync<TEntity>(HttpResponseMessage response)
        {
            var content = await _responseHandler.ReadResponseContentAsync(response);
            // The body is deserialized straight into TEntity; a body that is not valid JSON for
            // TEntity throws here.
            return JsonConvert.DeserializeObject<TEntity>(content);
        }

        /// <summary>
        /// https://stackoverflow.com/questions/21231475/how-to-properly-/--reuse-httpclient
        /// </summary>
        public async Task<HttpResponseMessage> FetchStringAsync(string requestUrl, HttpClient httpClient)
        {
            var response = await httpClient.GetAsync(requestUrl);
            // The response is handed to the handler before it is returned, so callers get it in
            // the form the handler passes back.
            return await _responseHandler.EnsureSuccessAndReturnResponse(response);
        }

        public async Task<HttpResponseMessage> Send<TEntity>(TEntity data, bool useHttpsFirst, params AppURL[] urlList)
        {
            // The params array is passed as the enumerable overload, keeping the caller's
            // HTTPS-or-HTTP order.
            return await Send(data, urlList, useHttpsFirst);
        }

        public async Task<HttpResponseMessage> Send<TEntity>(TEntity data, bool useHttpsFirst, IFileLogger logger, params AppURL[] urlList)
        {
            return await Send(data, urlList, useHttpsFirst, logger);
        }

        public async Task<HttpResponseMessage> Send<TEntity>(TEntity data, IEnumerable<AppURL> urlList, bool useHttpsFirst, IFileLogger logger = null, Dictionary<string, string> additionalHeaders = null)
        {
            using (var httpClient = _httpClientFactory.GetHttpClient())
            {
                ConfigureHttpClient(httpClient, additionalHeaders);
                var errors = new Dictionary<string, string>();

                foreach (var url in urlList)
                {
                    // Builds the order of addresses for one AppURL: with useHttpsFirst true it is
                    // HTTPS then HTTP, otherwise HTTP then HTTPS. Both share an anonymous type, so
                    // a single inner loop handles either order.
                    var intendedUrls = useHttpsFirst
                      ? new[]
                      {
                          new { Url = url.HTTPS, Protocol = "secure connection" },
                          new { Url = url.HTTP, Protocol = "normal connection" }
                      }
                      : new[]
                      {
                          new { Url = url.HTTP, Protocol = "normal connection" },
                          new { Url = url.HTTPS, Protocol = "secure connection" }
                      };

                    foreach (var intendedUrl in intendedUrls)
                    {
                        var response = await TrySend(data: data, url: intendedUrl.Url, connectionType: intendedUrl.Protocol, httpClient: httpClient, logger: logger, errors: errors);
                        if (response.Success)
                        {
                            return response.Value; //stop trying
                        }
                    }
                }

                //Error message couldnt contact remote server
                throw new ApiException(errors.Values.ToList());
            }
        }

        public async Task<HttpResponseMessage> SendAsync<TEntity>(TEntity data, string requestUrl, HttpClient httpClient)
        {
            // The body is built fresh for each attempt, because each call to CreateHttpContent
            // makes a new StringContent.
            var response = await httpClient.PostAsync(requestUrl, CreateHttpContent(data));
            return await _responseHandler.EnsureSuccessAndReturnResponse(response);
        }

        public HttpContent CreateHttpContent<T>(T content)
        {
            // https://github.com/dotnet/corefx/issues/33065
            // .Net core doesn't specify an encoding by default
            // (puts in the content-type header without a "charset"
            // option, which REST does by default everywhere
            return new StringContent(
                JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
        }

        private void ConfigureHttpClient(HttpClient httpClient, Dictionary<string, string> additionalHeaders)
        {
            // Added once per client; because each Fetch or Send call gets its own client, the
            // header is not added twice on the same client.
            httpClient.DefaultRequestHeaders.Add("key", "YOUR_API_KEY");

            if (additionalHeaders != null)
            {
                foreach (var item in additionalHeaders)
                {
                    // Caller headers are added after the "key" header and go through Add, so
                    // header validation still applies to them.
                    httpClient.DefaultRequestHeaders.Add(item.Key, item.Value);
                }
            }
        }

        private async Task<OperationResult<TEntity>> TryFetch<TEntity>(string url, string connectionType, HttpClient httpClient, IFileLogger logger, Dictionary<string, string> errors)
        {
            try
            {
                // The logger is optional; every log call uses null-conditional access, so a null
                // logger skips logging.
                logger?.LogLine($"Fetching data over a {connectionType} - \n{url}...");
                logger?.AddSpace();
                var response = await FetchAsync<TEntity>(url, httpClient);

                return OperationResult<TEntity>.CreateSuccess(response);
            }
            catch (Exception ex)
            {
                // Any exception, whether network, HTTP status or JSON, counts as a failed attempt,
                // so the caller goes on to the next address.
                HandleException(url, ex, errors, logger);
                return OperationResult<TEntity>.CreateFailure();
            }
        }

        private async Task<OperationResult<HttpResponseMessage>> TrySend<TEntity>(TEntity data, string url, string connectionType, HttpClient httpClient, IFileLogger logger, Dictionary<string, string> errors)
        {
            try
            {
                logger?.LogLine($"Sending data over a {connectionType} - \n{url}...");
                logger?.AddSpace();

                var response = await SendAsync(data: data, requestUrl: url, httpClient: httpClient);
                return OperationResult<HttpResponseMessage>.CreateSuccess(response);
            }
            catch (Exception ex)
            {
                HandleException(url, ex, errors, logger);
                return OperationResult<HttpResponseMessage>.CreateFailure();
            }
        }

        /// <summary>
        /// Records the error and logs the fallback message; it does not rethrow.
        /// </summary>
        private void HandleException(string url, Exception ex, Dictionary<string, string> errors, IFileLogger logger)
        {
            // Errors are keyed by message, so when several addresses fail with the same message
            // only the first one's subdomain is kept. For example, two "timed out" failures give
            // one entry.
            if (!errors.ContainsKey(ex.Message))
            {
                errors[ex.Message] = $"{GetSubdomain(url)}: {ex.Message}";
            }

            logger?.LogLine($"Could not connect to remote server because {ex.Message}, trying alternate connection...");
            logger?.LogLine(ex.Message);
            logger?.AddSpace();
        }

        public static string GetSubdomain(string url)
        {
            var uri = new Uri(url);
            var arrayDomainUrl = uri.Host.Split('.');
            // With two or fewer labels, such as "example.com" or "localhost", Take gets a count of
            // zero or less and the result is an empty string.
            return string.Join(".", arrayDomainUrl.Take(arrayDomainUrl.Length - 2));
        }
    }
}
