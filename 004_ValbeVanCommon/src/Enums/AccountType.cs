namespace ValbeVan.Common.Enums
{
    public enum AccountType {
        Operational,
        Cash,
        Bank,
        Disbursement,
        Cashier,
        bank = Bank,
        BankAccount = Bank
    }
}
