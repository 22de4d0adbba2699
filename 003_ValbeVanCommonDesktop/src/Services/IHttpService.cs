/*
 * Declares HTTP helpers for reading and sending typed data. The Fetch and Send overloads take one
 * or more AppURL entries, with an optional logger and extra headers in their fullest forms. The
 * members ending in Async work on a single request URL with an HttpClient that the caller
 * supplies.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using ValbeVan.Common.Desktop.Logging;
using ValbeVan.Common.Utilities;

namespace ValbeVan.Common.Desktop.Services
{
    public interface IHttpService
    {
        #region Methods

        HttpContent CreateHttpContent<T>(T content);

        Task<TEntity> Fetch<TEntity>(IEnumerable<AppURL> urlList, IFileLogger logger = null, Dictionary<string, string> additionalHeaders = null);

        Task<TEntity> Fetch<TEntity>(params AppURL[] urlList);

        Task<TEntity> FetchAsync<TEntity>(string requestUrl, HttpClient httpClient);

        Task<HttpResponseMessage> FetchStringAsync(string requestUrl, HttpClient httpClient);

        /// <summary>
        /// Its input has the same type that FetchStringAsync and SendAsync return, so it can turn
        /// their raw response into a TEntity.
        /// </summary>
        Task<TEntity> GetResponseContentAsync<TEntity>(HttpResponseMessage response);

        Task<HttpResponseMessage> Send<TEntity>(TEntity data, bool useHttpsFirst, params AppURL[] urlList);

        /// <summary>
        /// This is the only Send overload that accepts additional headers; the params overloads
        /// leave them out.
        /// </summary>
        Task<HttpResponseMessage> Send<TEntity>(TEntity data, IEnumerable<AppURL> urlList, bool useHttpsFirst, IFileLogger logger = null, Dictionary<string, string> additionalHeaders = null);

        Task<HttpResponseMessage> Send<TEntity>(TEntity data, bool useHttpsFirst, IFileLogger logger, params AppURL[] urlList);

        Task<HttpResponseMessage> SendAsync<TEntity>(TEntity data, string requestUrl, HttpClient httpClient);

        #endregion Methods
    }
}
