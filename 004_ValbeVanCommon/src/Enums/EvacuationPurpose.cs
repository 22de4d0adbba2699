namespace ValbeVan.Common.Enums
{
    public enum EvacuationPurpose{
        General,
        Expenses,
        Payment
    }
}
