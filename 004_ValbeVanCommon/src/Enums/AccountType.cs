namespace ValbeVan.Common.Enums
{
    public enum AccountType {
        Operational,
        Cash,
        Bank,
        Disbursement,
        BankAccount,
        Cashier,
        bank
    }
}
