/*
 * Models the outcome of payment calls as a base result carrying success and a message. Nested
 * sealed variants cover a terminal payment, a dynamic account and a downloaded payment record.
 * Because the base constructor is protected, outside code gets a bare result only through Failed
 * and a detailed one through a variant's constructor or Create. Each Create copies the fields of a
 * payment contract response and marks the result successful with a default message. Any variant
 * can be returned through the base type.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Payments.Contracts;
using ValbeVan.Payments.Contracts.Payments;
using System;

namespace ValbeVan.Common.Desktop.Services
{
    public class PaymentResponse
    {
        protected PaymentResponse(bool success, string message)
        {
            Success = success;
            Message = message;
        }

        public bool Success { get; }

        public string Message { get; }

        /// <summary>
        /// Always sets Success to false, with no payment details attached.
        /// </summary>
        public static PaymentResponse Failed(string message) => new PaymentResponse(false, message);

        public sealed class TerminalPayment : PaymentResponse
        {
            /// <summary>
            /// The public constructor allows a failed result that still carries payment fields,
            /// unlike Create, which always sets Success to true.
            /// </summary>
            public TerminalPayment(bool success, string message, string paymentId, string gatewayReference,
                string reference, decimal amount)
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
            /// Copies the payment id, gateway reference, reference and amount from the response; a
            /// null response throws NullReferenceException.
            /// </summary>
            public static TerminalPayment Create(TerminalPaymentResponse response, string message = "Terminal payment request was sent successfully")
                => new TerminalPayment(true, message, response.PaymentId, response.GatewayReference,
                    response.Reference, response.Amount);
        }

        public sealed class DynamicAccount : PaymentResponse
        {
            /// <summary>
            /// Adds the bank name, account name, account number and expiry time to the shared
            /// payment fields, and cannot be changed after construction.
            /// </summary>
            public DynamicAccount(bool success, string message, string paymentId, string reference,
                decimal amount, string gatewayReference, string bankName, string accountName,
                string accountNumber, DateTimeOffset expiryDate)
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
            /// Passes the reference before the amount and gateway reference, matching this
            /// constructor's parameter order rather than the terminal variant's.
            /// </summary>
            public static DynamicAccount Create(DynamicPaymentResponse response, string message = "Dynamic payment request was sent successfully")
                => new DynamicAccount(true, message, response.PaymentId, response.Reference, response.Amount,
                    response.GatewayReference, response.BankName, response.AccountName,
                    response.AccountNumber, response.ExpiryDate);
        }

        public sealed class PaymentDownload : PaymentResponse
        {
            /// <summary>
            /// The outlet id, amount, currency, status and time are nullable, and every field has a
            /// public setter, so this variant can be changed after creation.
            /// </summary>
            public PaymentDownload(bool success, string message, string paymentId,
                int? outletId, string reference, string gatewayReference,
                decimal? amount, Currencies? currency, PaymentStatus? status,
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

            public Currencies? Currency { get; set; }

            public PaymentStatus? Status { get; set; }

            public DateTimeOffset? TransactionTime { get; set; }

            /// <summary>
            /// Copies the nullable fields as they are, so values missing from the response stay
            /// null here.
            /// </summary>
            public static PaymentDownload Create(PaymentDownloadResponse response, string message = "Payment download was successfully")
                => new PaymentDownload(true, message, response.PaymentId, response.OutletId,
                    response.Reference, response.GatewayReference, response.Amount,
                    response.Currency, response.Status, response.TransactionTime);
        }
    }
}
