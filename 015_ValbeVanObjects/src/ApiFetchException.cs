/*
 * Carries the HTTP status code and inner exception of a failed request, and uses a fixed default
 * text when the message is null.
 */
namespace ValbeVan.Objects
{
    using System;
    using System.Net;

    public class ApiFetchException : Exception
    {
        public ApiFetchException(HttpStatusCode statusCode, string message, Exception exception = null)
            : base(message ?? "An error occurred while processing the API request.")
        {
            StatusCode = statusCode;
            Exception = exception;
        }
        public HttpStatusCode StatusCode { get; }
        public Exception Exception { get; }
    }
}
