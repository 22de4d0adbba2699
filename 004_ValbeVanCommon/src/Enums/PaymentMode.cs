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
        Uncategorized,
        USSD,
        DirectDeposit,
        MobileAccount,
        Advance,
        Other,
        Dr,
        Charge,
        Points,
        Mpesa,
        Deposit,
        PosDeposit,
        Account,
        AutoBank,
        InsuranceCover,
        cash = Cash,
        PosCard = Card,
        POS = Card,
        BankTransfer = Bank,
        BanK_Transfer = Bank,
        Transfer = Bank
    }
}
