/*
 * Declares the HTTP layer. IHttpFactory hands out an HttpClient, and IHttpService builds request
 * content, fetches typed results and sends payloads. The higher-level Fetch and Send overloads
 * take one or more AppURL entries, plus an optional logger and extra headers. FetchAsync,
 * FetchStringAsync and SendAsync instead work on a single URL string with an HttpClient that the
 * caller supplies.
 */
using ValbeVan.Common;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace ValbeVan.Desktop.Common.Services
{
    public interface IHttpFactory
    {
        HttpClient GetHttpClient();
    }

    public interface IHttpService
    {
        HttpContent CreateHttpContent<T>(T content);

        Task<TEntity> Fetch<TEntity>(IEnumerable<AppURL> urlList, 
            IFileLogger logger = null, Dictionary<string, string> additionalHeaders = null);

        Task<TEntity> Fetch<TEntity>(params AppURL[] urlList);

        Task<TEntity> FetchAsync<TEntity>(string requestUrl, HttpClient httpClient);

        Task<HttpResponseMessage> FetchStringAsync(string requestUrl, HttpClient httpClient);

        Task<TEntity> GetResponseContentAsync<TEntity>(HttpResponseMessage response);

        /// <summary>
        /// The Send overloads differ only in how the URLs, logger and headers are passed, and each
        /// one carries a useHttpsFirst flag.
        /// </summary>
        Task<HttpResponseMessage> Send<TEntity>(TEntity data, bool useHttpsFirst, params AppURL[] urlList);

        Task<HttpResponseMessage> Send<TEntity>(TEntity data, IEnumerable<AppURL> urlList, 
            bool useHttpsFirst, IFileLogger logger = null, Dictionary<string, string> additionalHeaders = null);

        Task<HttpResponseMessage> Send<TEntity>(TEntity data, bool useHttpsFirst, IFileLogger logger, params AppURL[] urlList);

        Task<HttpResponseMessage> SendAsync<TEntity>(TEntity data, string requestUrl, HttpClient httpClient);
    }
}
