namespace ValbeVan.Common.Enums
{
    public enum AccountType {
        Operational,
        Cash,
        Bank
    }
}
