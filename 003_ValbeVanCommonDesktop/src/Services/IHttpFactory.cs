/*
 * Single-method contract for obtaining an HttpClient to send requests with.
 */
using System.Net.Http;

namespace ValbeVan.Common.Desktop.Services
{
    public interface IHttpFactory
    {
        #region Methods

        HttpClient GetHttpClient();

        #endregion Methods
    }
}
