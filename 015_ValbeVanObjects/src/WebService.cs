/*
 * Reads limits from a remote API and pushes data to it, trying every entry of ApiHost.BusinessURLs
 * in order. For each entry the HTTPS address is tried first and its HTTP address second. The first
 * request that succeeds ends the call, and when every attempt fails an InvalidOperationException
 * is thrown. Fetch downloads and deserializes JSON, Send uploads a JSON string, and both attach a
 * key header.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using ValbeVan.Common;
using ValbeVan.Common.Desktop.Utilities;

namespace ValbeVan.Objects
{
    public static class WebService
    {
        public static BusinessLimit GetBusinessLimit(string businessId, Logger logger)
        {
            // Select is lazy, so the URL builders only run as Fetch walks the list, and they stop
            // at the first entry that succeeds.
            var urls = ApiHost.BusinessURLs.Select(x => x.BusinessLimit(businessId));
            return Fetch<BusinessLimit>(urls, logger);
        }

        public static OutletLimit GetOutletLimit(int outletId, Logger logger)
        {
            var urls = ApiHost.BusinessURLs.Select(x => x.OutletLimit(outletId));
            return Fetch<OutletLimit>(urls, logger);
        }

        public static void SendInvoice(string data, Logger logger)
        {
            var urls = ApiHost.BusinessURLs.Select(x => x.SendInvoice);
            Send(urls, data, logger);
        }

        public static void UpdateBackup(int outletId, Logger logger)
        {
            var urls = ApiHost.BusinessURLs.Select(x => x.UpdateBackup(outletId));
            // The request carries an empty body; only the URL identifies the outlet.
            Send(urls, "", logger);
        }

        /// <summary>
        /// With entries A and B, the attempts are A.HTTPS, A.HTTP, B.HTTPS, B.HTTP, and each
        /// failure is logged before the next try.
        /// </summary>
        private static TEntity Fetch<TEntity>(IEnumerable<AppURL> urlList, Logger logger)
        {
            foreach (var url in urlList)
            {
                try
                {
                    logger.LogLine($"Fetching data over a secure connection - \n{url.HTTPS}...");
                    logger.AddSpace();
                    return Fetch<TEntity>(url.HTTPS);
                }
                catch (System.Exception exception)
                {
                    logger.LogLine(
                        $"Could not connect to remote server because {exception.Message}, trying over normal connection...");
                    logger.LogLine(exception.Message);
                    logger.AddSpace();
                    try
                    {
                        logger.LogLine($"Fetching data from \n{url.HTTP}...");
                        logger.AddSpace();
                        return Fetch<TEntity>(url.HTTP);
                    }
                    catch (System.Exception exception2)
                    {
                        logger.LogLine(
                            $"Could not connect to remote server because {exception2.Message}, trying alternate connection...");
                        logger.LogLine(exception2.Message);
                        logger.AddSpace();
                    }
                }
            }

            // Reached when the list is empty or every attempt threw; the inner exceptions are only
            // logged, not attached.
            throw new System.InvalidOperationException("Could not fetch data");
        }

        private static TEntity Fetch<TEntity>(string requestUrl)
        {
            // SecurityProtocol is process-wide, so forcing TLS 1.2 here also applies to every
            // later WebClient request, including Send.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            using (var client = new WebClient())
            {
                client.Headers.Add("key", "YOUR_API_KEY");
                // DownloadString issues a GET, and any non-success status throws a WebException,
                // which the caller treats as a failed attempt.
                return JsonConvert.DeserializeObject<TEntity>(client.DownloadString(requestUrl));
            }
        }

        private static void Send(IEnumerable<AppURL> urlList, string data, Logger logger)
        {
            foreach (var url in urlList)
            {
                try
                {
                    logger.LogLine($"Sending data over a secure connection - \n{url.HTTPS}...");
                    logger.AddSpace();
                    Send(url.HTTPS, data);
                    // Returning inside the try stops the loop after the first successful upload.
                    return;
                }
                catch (System.Exception exception)
                {
                    logger.LogLine(
                        $"Could not connect to remote server because {exception.Message}, trying over normal connection...");
                    logger.LogLine(exception.Message);
                    logger.AddSpace();
                    try
                    {
                        logger.LogLine($"Sending data to \n{url.HTTP}...");
                        logger.AddSpace();
                        Send(url.HTTP, data);
                        return;
                    }
                    catch (System.Exception exception2)
                    {
                        logger.LogLine(
                            $"Could not connect to remote server because {exception2.Message}, trying alternate connection...");
                        logger.LogLine(exception2.Message);
                        logger.AddSpace();
                    }
                }
            }

            throw new System.InvalidOperationException("Could not send data");
        }

        private static void Send(string requestUrl, string data)
        {
            using (var client = new WebClient())
            {
                client.Headers.Add("key", "YOUR_API_KEY");
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                // UploadString with no method argument sends a POST.
                client.UploadString(requestUrl, data);
            }
        }
    }
}
