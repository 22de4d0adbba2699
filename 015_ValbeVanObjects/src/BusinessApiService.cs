/*
 * Calls the business web API over HTTPS, trying each host from ApiHost.BusinessURLs in order until
 * one succeeds. Public methods build a URL for each host and pass the URLs to Fetch, which sends a
 * GET and deserializes the JSON into the requested type, or to Send, which POSTs a JSON body.
 * Every request carries the same "key" header. Failures other than an HTTP error status, such as
 * connection or JSON errors, are logged and the next host is tried. A response with an error
 * status ends the loop at once with an ApiException. If no host succeeds, Fetch throws an
 * ApiException listing each error and Send throws InvalidOperationException.
 */
namespace ValbeVan.Objects
{
    using Newtonsoft.Json;
    using ValbeVan.Common;
    using ValbeVan.Common.Desktop.Utilities;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Text;
    using System.Threading.Tasks;


    public static class BusinessApiService
    {
        /// <summary>
        /// Sent as the "key" request header on every call made by Fetch and Send.
        /// </summary>
        private const string ApiKey = "YOUR_API_KEY";

        public static async Task<List<BusinessOutlet>> GetOutlets(string businessId, Logger logger = null)
        {
            return await Fetch<List<BusinessOutlet>>(ApiHost.BusinessURLs.Select(x => x.Outlets(businessId)), logger);
        }

        public static async Task<string> GetOutletLicense(int outletId, string secret, Logger logger = null)
        {
            return await Fetch<string>(ApiHost.BusinessURLs.Select(x => x.OutletLicense(outletId, secret)), logger);
        }

        public static async Task<BusinessLimit> GetBusinessLimit(string businessId, Logger logger = null)
        {
            return await Fetch<BusinessLimit>(ApiHost.BusinessURLs.Select(x => x.BusinessLimit(businessId)), logger);
        }

        public static async Task<OutletLimit> GetOutletLimit(int outletId, Logger logger = null)
        {
            return await Fetch<OutletLimit>(ApiHost.BusinessURLs.Select(x => x.OutletLimit(outletId)), logger);
        }

        /// <summary>
        /// data is already a string, so CreateHttpContent serializes it again and the body is a
        /// quoted JSON string literal, not the raw text.
        /// </summary>
        public static async Task SendInvoice(string data, Logger logger = null)
        {
            await Send(ApiHost.BusinessURLs.Select(x => x.SendInvoice), data, logger);
        }

        public static async Task UpdateBackup(int outletId, Logger logger = null)
        {
            // The empty string is serialized too, so the POST body is a quoted empty JSON string.
            await Send(ApiHost.BusinessURLs.Select(x => x.UpdateBackup(outletId)), "", logger);
        }
        #region Helpers
        private static void LogLine(Logger logger, String message, bool skipConsole = false)
        {
            logger?.LogLine(message, skipConsole);
        }
        private static void AddSpace(Logger logger)
        {
            logger?.AddSpace();
        }
        private static async Task<TEntity> Fetch<TEntity>(IEnumerable<AppURL> urlList, Logger logger = null)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Add("key", ApiKey);
                var _errors = new List<string>();
                foreach (AppURL url in urlList)
                {
                    try
                    {
                        LogLine(logger, $"Fetching data from \n{url.HTTPS}...");
                        AddSpace(logger);
                        // Returning here ends the loop at the first host that succeeds, so the
                        // hosts after it are never contacted.
                        return await FetchAsync<TEntity>(url.HTTPS, httpClient);
                    }
                    catch (Exception ex)
                    {
                        HandleException(url.HTTPS, ex, ref _errors, logger);
                    }
                }
                // Reached only when every URL failed without an HTTP error status. An empty URL
                // list also lands here, with an empty error list.
                throw new ApiException(_errors);
            }

        }
        private static async Task<TEntity> FetchAsync<TEntity>(String requestUrl, HttpClient httpClient)
        {
            return JsonConvert.DeserializeObject<TEntity>(await FetchStringAsync(requestUrl, httpClient));
        }
        private static async Task<String> FetchStringAsync(String requestUrl, HttpClient httpClient)
        {
            // ServicePointManager is process-wide state, so this forces TLS 1.2 for every
            // connection in the process, not just this request.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (var response = await httpClient.GetAsync(requestUrl))
            {
                var responseMessage = "";
                try
                {
                    // The body is read before the status check, so on an error status the server's
                    // text becomes the ApiFetchException message.
                    responseMessage = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode();
                    return responseMessage;
                }
                catch (Exception ex)
                {
                    throw new ApiFetchException(response.StatusCode, responseMessage, ex);
                }
            }
        }
        private static async Task Send<TEntity>(IEnumerable<AppURL> urlList, TEntity data, Logger logger = null)
        {
            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Add("key", ApiKey);
                var _errors = new List<string>();
                foreach (AppURL url in urlList)
                {

                    try
                    {
                        LogLine(logger, $"Sending data to \n{url.HTTPS}...");
                        AddSpace(logger);
                        await SendAsync(url.HTTPS, data, httpClient);
                        return;
                    }
                    catch (Exception ex)
                    {
                        HandleException(url.HTTPS, ex, ref _errors, logger);
                    }
                }
            }
            throw new InvalidOperationException("Could not send data");
        }
        /// <summary>
        /// An ApiFetchException means a server answered with an error status, so its message is
        /// rethrown as ApiException from inside the caller's catch, and the remaining hosts are not
        /// tried. Any other error is recorded and logged, and the caller's loop moves on to the
        /// next URL.
        /// </summary>
        private static void HandleException(string url, Exception ex, ref List<string> _errors, Logger logger = null)
        {
            if (ex is ApiFetchException apiFetchException)
            {
                throw new ApiException(apiFetchException.Message);
            }

            _errors.Add($"Could not fetch from {url} because {ex.Message}");
            LogLine(logger, $"Could not connect to remote server because {ex.Message}, trying alternate connection...");
            LogLine(logger, $"{ex.Message}");
            AddSpace(logger);
        }
        /// <summary>
        /// Same read-then-check pattern as FetchStringAsync, but it POSTs a JSON body. Send
        /// discards the returned response text.
        /// </summary>
        private static async Task<String> SendAsync<TEntity>(String requestUrl, TEntity data, HttpClient httpClient)
        {
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            var httpContent = CreateHttpContent(data);
            using (var response = await httpClient.PostAsync(requestUrl, httpContent))
            {
                var responseMessage = "";
                try
                {
                    responseMessage = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode();
                    return responseMessage;

                }
                catch (Exception ex)
                {
                    throw new ApiFetchException(response.StatusCode, responseMessage, ex);
                }
            }
        }

        /// <summary>
        /// Serializes any value with Json.NET into a UTF-8 body with the application/json media
        /// type.
        /// </summary>
        private static HttpContent CreateHttpContent<T>(T content)
        {
            return new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
        }
        #endregion

    }
}
