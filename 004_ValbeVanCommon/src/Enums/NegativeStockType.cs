namespace ValbeVan.Common.Enums
{
    public enum NegativeStockType
    {
        None,
        Limited,
        Unlimited
    }
}
