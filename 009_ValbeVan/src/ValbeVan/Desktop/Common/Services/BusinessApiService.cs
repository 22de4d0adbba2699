/*
 * Wraps the business-side API: each method builds one request URL per endpoint in
 * Utils.BusinessURLs and hands that sequence to IHttpService, which performs the fetch or send and
 * optional logging. ApiResponse<T> is a plain result envelope, and ApiFetchException carries a
 * failed HttpResponseMessage.
 */
using ValbeVan.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ValbeVan.Desktop.Common.Services
{
    public class BusinessApiService : IBusinessApiService
    {
        private readonly IHttpService _httpService;
        private readonly APIUrl[] _businessUrls;
        public BusinessApiService(IHttpService httpService)
        {
            // The array reference is taken once here, so reassigning Utils.BusinessURLs later does
            // not change this instance.
            _businessUrls = Utils.BusinessURLs;
            // A missing HTTP service fails at construction rather than on the first request.
            _httpService = httpService ?? throw new ArgumentNullException(nameof(httpService));
        }

        public async Task<List<BusinessOutlet>> GetOutlets(string businessId, IFileLogger logger = null)
        {
           // Select is deferred, so Outlets(businessId) runs per endpoint only as Fetch enumerates
           // the sequence; how many endpoints get tried is decided by Fetch.
           return await _httpService.Fetch<List<BusinessOutlet>>(_businessUrls.Select(x => x.Outlets(businessId)), logger);
        }

        public async Task<string> GetOutletLicense(int outletId, string secret, IFileLogger logger = null)
        {
            return await _httpService.Fetch<string>(_businessUrls.Select(x => x.OutletLicense(outletId, secret)), logger);
        }

        public async Task<BusinessLimit> GetBusinessLimit(string businessId, IFileLogger logger = null)
        {
            return await _httpService.Fetch<BusinessLimit>(_businessUrls.Select(x => x.BusinessLimit(businessId)), logger);
        }

        public async Task<OutletLimit> GetOutletLimit(int outletId, IFileLogger logger = null)
        {
            return await _httpService.Fetch<OutletLimit>(_businessUrls.Select(x => x.OutletLimit(outletId)), logger);
        }

        public async Task<GlobalProducts> GetProducts(IFileLogger logger = null)
        {
            return await _httpService.Fetch<GlobalProducts>(_businessUrls.Select(x => x.Products()), logger);
        }

        public async Task<BusinessConnesctions> GetConnections(string businessId, IFileLogger logger = null)
        {
            return await _httpService.Fetch<BusinessConnesctions>(_businessUrls.Select(x => x.Connection(businessId)), logger);
        }

        public async Task SendInvoice(string data, IFileLogger logger = null)
        {
            await _httpService.Send(data, _businessUrls.Select(x => x.SendInvoice), false, logger);
        }

        public async Task UpdateBackup(int outletId, IFileLogger logger = null)
        {
            // The body is an empty string; the outlet id travels only in the URL.
            await _httpService.Send("", _businessUrls.Select(x => x.UpdateBackup(outletId)), false, logger);
        }
    }

    public class ApiResponse<T>
    {
        public T Data { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
        public System.Net.HttpStatusCode StatusCode { get; set; }
    }

    public class ApiFetchException : Exception
    {
        /// <summary>
        /// The response must not be null, because its StatusCode is read below; a null message
        /// falls back to the generic text.
        /// </summary>
        public ApiFetchException(System.Net.Http.HttpResponseMessage response, string message = null, Exception exception = null) : base(message ?? "An error occurred while processing the API request.")
        {
            Response = response;
            StatusCode = response.StatusCode;
            // The base constructor gets only the message, so the inner error is kept here rather
            // than in InnerException.
            Exception = exception;
        }

        public System.Net.Http.HttpResponseMessage Response { get; }

        public System.Net.HttpStatusCode StatusCode { get; }

        public Exception Exception { get; }
    }
}
