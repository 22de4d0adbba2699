/*
 * An exception for payment API failures that keeps an optional error code and route beside the
 * message. Both are null when omitted, and the second constructor also keeps an inner exception.
 */
using System;

namespace ValbeVan.Common.Desktop.Services
{
    public class PaymentApiException : Exception
    {
        public string ErrorCode { get; }

        public string Route { get; }

        public PaymentApiException(string message, string errorCode = null, string route = null)
            : base(message)
        {
            ErrorCode = errorCode;
            Route = route;
        }

        public PaymentApiException(string message, Exception innerException, string errorCode = null, string route = null)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
            Route = route;
        }
    }
}
