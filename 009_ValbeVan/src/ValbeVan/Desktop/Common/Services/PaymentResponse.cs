/*
 * Models the outcome of payment API calls as a small type family plus an exception.
 * PaymentResponse holds Success and Message. Its nested sealed types add the data for a terminal
 * payment, a dynamic bank-account payment and a payment download. Each of these is built by a
 * static Create that copies fields from the matching contract response and marks the result as
 * successful. A failure comes from PaymentResponse.Failed as a bare base instance with Success
 * false. PaymentApiException is a separate error path that carries an optional error code and
 * route.
 */
using ValbeVan.Payments.Contracts;
using ValbeVan.Payments.Contracts.Payments;
using System;

namespace ValbeVan.Desktop.Common.Services
{
    public class PaymentResponse
    {
        /// <summary>
        /// The constructor is protected, so code outside the type family gets a plain instance only
        /// through Failed; the nested types extend the base with payment data.
        /// </summary>
        protected PaymentResponse(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; }

        public string Message { get; }

        /// <summary>
        /// For example, Failed("timeout") yields Success false and Message "timeout". The result is
        /// a base PaymentResponse, not one of the nested types, so it carries no payment fields.
        /// </summary>
        public static PaymentResponse Failed(string message)
        {
            return new PaymentResponse(false, message);
        }

        /// <summary>
        /// The result of a terminal payment request. All of its members are read-only once it is
        /// constructed.
        /// </summary>
        public sealed class TerminalPayment : PaymentResponse
        {
            public TerminalPayment(bool success, string message,
                string paymentId, string gatewayReference, string reference,
                decimal amount)
                : base(success, message)
            {
                PaymentId = paymentId;
                GatewayReference = gatewayReference;
                Reference = reference;
                Amount = amount;
            }

            public string PaymentId { get; }

            public string GatewayReference { get; }

            public string Reference { get; }

            public decimal Amount { get; }

            /// <summary>
            /// Copies the four fields of a TerminalPaymentResponse and sets Success to true. Its
            /// members are read directly, so a null response throws a NullReferenceException.
            /// </summary>
            public static TerminalPayment Create(TerminalPaymentResponse response, 
                string message = "Terminal payment request was sent successfully")
            {
                return new TerminalPayment(true, message,
                    response.PaymentId, response.GatewayReference, response.Reference,
                    response.Amount);
            }
        }

        /// <summary>
        /// Adds the bank name, account name, account number and ExpiryDate to the payment
        /// identifiers; every member is read-only.
        /// </summary>
        public sealed class DynamicAccount : PaymentResponse
        {
            public DynamicAccount(bool success, string message, 
                string paymentId, string reference, decimal amount, string gatewayReference,
                string bankName, string accountName, string accountNumber, 
                DateTimeOffset expiryDate)
                : base(success, message)
            {
                PaymentId = paymentId;
                Reference = reference;
                Amount = amount;
                GatewayReference = gatewayReference;

                BankName = bankName;
                AccountName = accountName;
                AccountNumber = accountNumber;
                ExpiryDate = expiryDate;
            }

            public string PaymentId { get; }

            public string Reference { get; }

            public decimal Amount { get; }

            public string GatewayReference { get; }
            
            public string BankName { get; }

            public string AccountName { get; }

            public string AccountNumber { get; }

            public DateTimeOffset ExpiryDate { get; }

            /// <summary>
            /// Follows the same pattern as TerminalPayment.Create: it copies eight fields from the
            /// contract response, sets Success to true, and throws on a null response.
            /// </summary>
            public static DynamicAccount Create(DynamicPaymentResponse response,
                string message = "Dynamic payment request was sent successfully")
            {
                return new DynamicAccount(true, message, 
                    response.PaymentId, response.Reference, response.Amount, response.GatewayReference,
                    response.BankName, response.AccountName, response.AccountNumber,
                    response.ExpiryDate);
            }
        }

        /// <summary>
        /// Unlike the other variants, its properties have public setters, and most are nullable, so
        /// a download result can lack the outlet, amount, currency, status or time.
        /// </summary>
        public sealed class PaymentDownload : PaymentResponse
        {
            public PaymentDownload(bool success, string message,
                 string paymentId, int? outletId, 
                 string reference, string gatewayReference,
                 decimal? amount, ValbeVan.Common.Currencies? currency, 
                 ValbeVan.Common.PaymentStatus? status,
                 DateTimeOffset? transactionTime)
                : base(success, message)
            {
                PaymentId = paymentId;
                OutletId = outletId;

                Reference = reference;
                GatewayReference = gatewayReference;

                Amount = amount;
                Currency = currency;

                Status = status;
                TransactionTime = transactionTime;
            }

            public string PaymentId { get; set; }

            public int? OutletId { get; set; }


            public string Reference { get; set; }

            public string GatewayReference { get; set; }


            public decimal? Amount { get; set; }
            public ValbeVan.Common.Currencies? Currency { get; set; }


            public ValbeVan.Common.PaymentStatus? Status { get; set; }
            public DateTimeOffset? TransactionTime { get; set; }

            /// <summary>
            /// Passes the nullable values through unchanged and always sets Success to true, even
            /// when fields such as Amount or Status are null.
            /// </summary>
            public static PaymentDownload Create(PaymentDownloadResponse response,
                string message = "Payment download was successfully")
            {
                return new PaymentDownload(true, message,
                    response.PaymentId, response.OutletId,
                    response.Reference, response.GatewayReference,
                    response.Amount, response.Currency,
                    response.Status, response.TransactionTime
                    );
            }
        }
    }

    /// <summary>
    /// An exception for payment API errors. ErrorCode and Route stay null unless the caller
    /// supplies them.
    /// </summary>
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

        /// <summary>
        /// Same as the constructor above, but it also keeps the underlying exception as
        /// InnerException.
        /// </summary>
        public PaymentApiException(string message, Exception innerException, string errorCode = null, string route = null)
            : base(message, innerException)
        {
            ErrorCode = errorCode;
            Route = route;
        }
    }
}
