namespace ValbeVan.Common.Enums
{
    public enum NegativeStockType
    {
        None,
        Limited,
        Unlimited,
        Warn,
        NoWarn,
        AllowNegative,
        Reject,
        OutletBranches,
        NegativeForAll,
        NegativeForMainOnly,
        Approve,
        ApplicationEnteredNegative
    }
}
