/*
 * Defines a payment-completed business event and the payload that carries its payment, gateway,
 * customer and amount details as read-only values. A caller builds a PaymentCompletedEventPayload,
 * directly or through its Create factory. The caller then wraps it with
 * PaymentCompletedEvent.Create, which passes the business id, outlet id, date and payload to the
 * generic BusinessEvent base together with a fixed "1.0" string. Neither type validates or
 * transforms its inputs; each constructor only stores what it receives.
 */
using System;
using System.Collections.Generic;
using ValbeVan.Common;
using ValbeVan.Common.Events.Common;

namespace Common.Events.Common
{
    public class PaymentCompletedEvent: BusinessEvent<PaymentCompletedEventPayload>
    {
        /// <summary>
        /// The third base argument is the literal "1.0" for every instance, so it cannot vary per
        /// event; editing it changes it for all payment-completed events built through this class.
        /// </summary>
        public PaymentCompletedEvent(string businessId, int outletId, DateTime date, PaymentCompletedEventPayload payload) : base(businessId, outletId, "1.0", date, payload)
        {
        }

        /// <summary>
        /// Has the same parameters as the constructor and adds no checks, so a null payload or
        /// business id reaches the base constructor unchanged.
        /// </summary>
        public static PaymentCompletedEvent Create(string businessId,
            int outletId,
            DateTime date,
            PaymentCompletedEventPayload payload)
        {
            return new PaymentCompletedEvent(businessId, outletId, date, payload);
        }
    }

    /// <summary>
    /// Every property is get-only and is set once in the constructor, so a payload cannot be
    /// altered field by field after construction; a changed value needs a new instance.
    /// </summary>
    public class PaymentCompletedEventPayload : IBusinessEventPayload
    {
        /// <summary>
        /// Stores arguments with no null, range or sign checks. Amount, ChargedAmount,
        /// AmountSettled and Fee are independent inputs, and nothing here computes one from another
        /// or checks that they agree.
        /// </summary>
        public PaymentCompletedEventPayload(string businessId, int outletId, string accountId, 
                                            string paymentId, decimal amount, string transactionReference, string gatewayReference, 
                                            PaymentGatewayType gatewayType, PaymentInitiationSource initiationSource, 
                                            IntegratedPaymentMethod paymentMethod, PaymentStatus paymentStatus, string responseMessage, 
                                            string customerName, string customerEmail, string customerPhonenumber, 
                                            Currencies currency, DateTimeOffset transactionTime, string clientId, 
                                            int businessOwnerId, string terminalSerial, TransactionType? transactionType, 
                                            string virtualAccountNumber, string retrievalReferenceNumber, 
                                            Dictionary<string, string> customFields, decimal chargedAmount, decimal amountSettled, 
                                            decimal fee, string redirectUrl)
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
            TransactionTime = transactionTime;
            ClientId = clientId;
            BusinessOwnerId = businessOwnerId;
            TerminalSerial = terminalSerial;
            TransactionType = transactionType;
            VirtualAccountNumber = virtualAccountNumber;
            RetrievalReferenceNumber = retrievalReferenceNumber;
            // Keeps the caller's dictionary reference itself, so entries the caller adds or
            // removes later show through CustomFields even though the property has no setter.
            CustomFields = customFields;
            ChargedAmount = chargedAmount;
            AmountSettled = amountSettled;
            Fee = fee;
            RedirectUrl = redirectUrl;
        }

        // Common business event fields
        public string BusinessId { get; }
        /// <summary>
        /// These mirror the business id and outlet id given separately to PaymentCompletedEvent's
        /// constructor; nothing here checks that the two pairs match.
        /// </summary>
        public int OutletId { get; }

        // Specific to payments
        public string AccountId { get; }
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
        /// Unlike the other enum properties this one is nullable, so a payload may carry no
        /// transaction type, and readers must handle null.
        /// </summary>
        public TransactionType? TransactionType { get; }
        public string VirtualAccountNumber { get; }
        public string RetrievalReferenceNumber { get; }
        public Dictionary<string, string> CustomFields { get; }
        public decimal ChargedAmount { get; }
        public decimal AmountSettled { get; }
        public decimal Fee { get; }
        public string RedirectUrl { get; }

        /// <summary>
        /// The long run of same-typed string parameters means swapped arguments, such as
        /// transactionReference and gatewayReference, still compile; keep this order in step with
        /// the constructor when adding a field.
        /// </summary>
        public static PaymentCompletedEventPayload Create(string businessId, int outletId, string accountId, 
                                            string paymentId, decimal amount, string transactionReference, string gatewayReference, 
                                            PaymentGatewayType gatewayType, PaymentInitiationSource initiationSource, 
                                            IntegratedPaymentMethod paymentMethod, PaymentStatus paymentStatus, string responseMessage, 
                                            string customerName, string customerEmail, string customerPhonenumber, 
                                            Currencies currency, DateTimeOffset transactionTime, string clientId, 
                                            int businessOwnerId, string terminalSerial, TransactionType? transactionType, 
                                            string virtualAccountNumber, string retrievalReferenceNumber, 
                                            Dictionary<string, string> customFields, decimal chargedAmount, decimal amountSettled, 
                                            decimal fee, string redirectUrl)
        {
            // Forwards every parameter in declaration order, so a new property needs matching
            // changes here, in this signature and in the constructor.
            return new PaymentCompletedEventPayload(businessId, outletId, accountId, 
                                                    paymentId, amount, transactionReference, gatewayReference, 
                                                    gatewayType, initiationSource, 
                                                    paymentMethod, paymentStatus, responseMessage, 
                                                    customerName, customerEmail, customerPhonenumber, 
                                                    currency, transactionTime, clientId, 
                                                    businessOwnerId, terminalSerial, transactionType, 
                                                    virtualAccountNumber, retrievalReferenceNumber, 
                                                    customFields, chargedAmount, amountSettled, 
                                                    fee, redirectUrl);
        }
    }
}
