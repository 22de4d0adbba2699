namespace ValbeVan.Common.Enums
{
    public enum PaymentMode
    {
        Cash,
        Cheque,
        Card,
        Credit,
        Bank,
        /// <summary>
        /// Order matches the payment columns summed in TransactionSummaryData.
        /// </summary>
        Web //Platform Credited (Wallet)
    }
}
