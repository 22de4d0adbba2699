/*
 * Carries the HTTP response of a failed API request, with its status code and an optional inner
 * error. A default message is used when none is given.
 */
namespace ValbeVan.Common.Desktop.Services {
    using System;
    using System.Net;
    using System.Net.Http;

    public class ApiFetchException : Exception {

        public ApiFetchException(HttpResponseMessage response, string message = null, Exception exception = null)
            : base(message ?? "An error occurred while processing the API request.") {
            this.Response = response;
            // A null response throws NullReferenceException here.
            this.StatusCode = response.StatusCode;
            this.Exception = exception;
        }

        public HttpResponseMessage Response { get; }
        public HttpStatusCode StatusCode { get; }
        public Exception Exception { get; }
    }
}
