namespace ValbeVan.Common.Enums
{
    public enum BankDepositStatus{
        Available,
        Used
    }
}
