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
        Web, //Platform Credited (Wallet)
        BanK_Transfer,
        Uncategorized,
        Transfer,
        BankTransfer,
        USSD,
        DirectDeposit,
        MobileAccount,
        PosCard,
        Advance,
        Other,
        POS,
        Dr,
        Charge,
        Points,
        Mpesa,
        Deposit,
        PosDeposit,
        Account,
        cash,
        AutoBank,
        InsuranceCover
    }
}
