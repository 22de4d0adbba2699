namespace ValbeVan.ECR
{
    /// <summary>
    /// Represents the response to an <see cref="IPaymentProvider">IPaymentProvider</see>.
    /// This class cannot be inherited.
    /// </summary>
    public sealed class PaymentResponse
    {
        /// <summary>
        /// The constructor is private so that every instance comes from CreateSuccess or
        /// CreateFailed, which keeps Success and AmountPaid consistent.
        /// </summary>
        private PaymentResponse(bool success, string response, string reference, string providerName, decimal amountPaid, string gatewayReference)
        {
            Success = success;
            AmountPaid = amountPaid;
            Response = response;
            Reference = reference;
            ProviderName = providerName;
            GatewayReference = gatewayReference;
        }

        /// <summary>
        /// True if the transaction was completed successfully.
        /// </summary>
        public bool Success { get; }

        /// <summary>
        /// The message received after a payment transaction was completed.
        /// </summary>
        public string Response { get; }

        /// <summary>
        /// A unique reference number generated for every transaction.
        /// </summary>
        public string Reference { get; }

        /// <summary>
        /// Reference from the card acquirer/bank/service provider
        /// </summary>
        public string GatewayReference { get; }

        /// <summary>
        /// The name of the payment provider
        /// </summary>
        public string ProviderName { get; }

        /// <summary>
        /// The amount (in naira) to be debited for a transaction
        /// </summary>
        public decimal AmountPaid { get; }

        /// <summary>
        /// Success carries the amount paid and the gateway reference. Failures always record zero
        /// paid.
        /// </summary>
        public static PaymentResponse CreateSuccess(decimal amountPaid, string response, string reference, string providerName, string gatewayReference)
        {
            return new PaymentResponse(true, response, reference, providerName, amountPaid, gatewayReference);
        }

        /// <summary>
        /// AmountPaid is always zero here, so a failed response never reports money taken.
        /// </summary>
        public static PaymentResponse CreateFailed(string response, string reference, string providerName, string gatewayReference)
        {
            return new PaymentResponse(false, response, reference, providerName, decimal.Zero, gatewayReference);
        }
    }
}
