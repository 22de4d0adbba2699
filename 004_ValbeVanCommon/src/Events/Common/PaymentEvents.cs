/*
 * Defines the payment completed event and its payload, a flat, get-only record of one payment:
 * parties, amounts, gateway details, customer contact, terminal and custom fields. The event wraps
 * the payload with business and outlet ids at version 1. The same payload type is carried by
 * UpdatePaymentCommand and PaymentMessageWrapper, so a change to its members reaches all three.
 */
using System;
using System.Collections.Generic;
using Clear.Common.ServiceBus;
using ValbeVan.Common.Enums;

namespace ValbeVan.Common.Events.Common
{
    public class PaymentCompletedEvent : BusinessEvent<PaymentCompletedEventPayload>
    {
        /// <summary>
        /// The constructor is public, so the event can be built with or without Create. Its
        /// businessId and outletId are set separately from those inside the payload, and nothing
        /// keeps them equal.
        /// </summary>
        public PaymentCompletedEvent(string businessId, int outletId, DateTime date, PaymentCompletedEventPayload payload) : base(businessId, outletId, EventVersions.Version1, date, payload)
        {
        }

        public static PaymentCompletedEvent Create(string businessId, int outletId, DateTime date, PaymentCompletedEventPayload payload)
        {
            return new PaymentCompletedEvent(businessId, outletId, date, payload);
        }
    }

    public class PaymentCompletedEventPayload : IEventPayload
    {
        /// <summary>
        /// All 28 values are positional, and many strings and decimals sit side by side, so
        /// swapping two arguments of the same type still compiles. Keep Create and this constructor
        /// in the same order. None of the values is validated.
        /// </summary>
        public PaymentCompletedEventPayload(
            string businessId,
            int outletId,
            string accountId,
            string paymentId,
            decimal amount,
            string transactionReference,
            string gatewayReference,
            PaymentGatewayType gatewayType,
            PaymentInitiationSource initiationSource,
            IntegratedPaymentMethod paymentMethod,
            PaymentStatus paymentStatus,
            string responseMessage,
            string customerName,
            string customerEmail,
            string customerPhonenumber,
            Currencies currency,
            DateTimeOffset transactionTime,
            string clientId,
            int businessOwnerId,
            string terminalSerial,
            TransactionType? transactionType,
            string virtualAccountNumber,
            string retrievalReferenceNumber,
            Dictionary<string, string> customFields,
            decimal chargedAmount,
            decimal amountSettled,
            decimal fee,
            string redirectUrl)
        {
            BusinessId = businessId;
            OutletId = outletId;
            AccountId = accountId;
            PaymentId = paymentId;
            Amount = amount;
            TransactionReference = transactionReference;
            GatewayReference = gatewayReference;
            GatewayType = gatewayType;
            InitiationSource = initiationSource;
            PaymentMethod = paymentMethod;
            PaymentStatus = paymentStatus;
            ResponseMessage = responseMessage;
            CustomerName = customerName;
            CustomerEmail = customerEmail;
            CustomerPhonenumber = customerPhonenumber;
            Currency = currency;
            // TransactionTime keeps its offset as a DateTimeOffset, while the event's own date is
            // a plain DateTime.
            TransactionTime = transactionTime;
            ClientId = clientId;
            BusinessOwnerId = businessOwnerId;
            TerminalSerial = terminalSerial;
            TransactionType = transactionType;
            VirtualAccountNumber = virtualAccountNumber;
            RetrievalReferenceNumber = retrievalReferenceNumber;
            // CustomFields keeps the caller's dictionary reference, so changes made to that
            // dictionary after construction show through this getter-only property.
            CustomFields = customFields;
            // Amount, ChargedAmount, AmountSettled and Fee are stored as given; no relation
            // between them is computed or checked here.
            ChargedAmount = chargedAmount;
            AmountSettled = amountSettled;
            Fee = fee;
            RedirectUrl = redirectUrl;
        }

        public string BusinessId { get; }
        public int OutletId { get; }
        public string AccountId { get; }
        /// <summary>
        /// PaymentId, TransactionReference, GatewayReference and RetrievalReferenceNumber are
        /// independent strings; none is derived from another.
        /// </summary>
        public string PaymentId { get; }
        public decimal Amount { get; }
        public string TransactionReference { get; }
        public string GatewayReference { get; }
        public PaymentGatewayType GatewayType { get; }
        public PaymentInitiationSource InitiationSource { get; }
        public IntegratedPaymentMethod PaymentMethod { get; }
        public PaymentStatus PaymentStatus { get; }
        public string ResponseMessage { get; }
        public string CustomerName { get; }
        public string CustomerEmail { get; }
        public string CustomerPhonenumber { get; }
        public Currencies Currency { get; }
        public DateTimeOffset TransactionTime { get; }
        public string ClientId { get; }
        public int BusinessOwnerId { get; }
        public string TerminalSerial { get; }
        /// <summary>
        /// Nullable, so a payment with no transaction type carries null rather than an enum member.
        /// </summary>
        public TransactionType? TransactionType { get; }
        public string VirtualAccountNumber { get; }
        public string RetrievalReferenceNumber { get; }
        public Dictionary<string, string> CustomFields { get; }
        public decimal ChargedAmount { get; }
        public decimal AmountSettled { get; }
        public decimal Fee { get; }
        public string RedirectUrl { get; }

        public static PaymentCompletedEventPayload Create(
            string businessId,
            int outletId,
            string accountId,
            string paymentId,
            decimal amount,
            string transactionReference,
            string gatewayReference,
            PaymentGatewayType gatewayType,
            PaymentInitiationSource initiationSource,
            IntegratedPaymentMethod paymentMethod,
            PaymentStatus paymentStatus,
            string responseMessage,
            string customerName,
            string customerEmail,
            string customerPhonenumber,
            Currencies currency,
            DateTimeOffset transactionTime,
            string clientId,
            int businessOwnerId,
            string terminalSerial,
            TransactionType? transactionType,
            string virtualAccountNumber,
            string retrievalReferenceNumber,
            Dictionary<string, string> customFields,
            decimal chargedAmount,
            decimal amountSettled,
            decimal fee,
            string redirectUrl)
        {
            // Passes every argument straight through in declaration order. Adding a field means
            // editing this parameter list, the constructor's parameter list and this call.
            return new PaymentCompletedEventPayload(businessId, outletId, accountId, paymentId,
                amount, transactionReference, gatewayReference, gatewayType, initiationSource,
                paymentMethod, paymentStatus, responseMessage, customerName, customerEmail,
                customerPhonenumber, currency, transactionTime, clientId, businessOwnerId,
                terminalSerial, transactionType, virtualAccountNumber, retrievalReferenceNumber,
                customFields, chargedAmount, amountSettled, fee, redirectUrl);
        }
    }
}
