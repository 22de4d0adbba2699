namespace ValbeVan.Common.Enums
{
    public enum BankDepositStatus{
        Available,
        Used,
        Pending,
        Cleared,
        NA,
        Confirmed
    }
}
