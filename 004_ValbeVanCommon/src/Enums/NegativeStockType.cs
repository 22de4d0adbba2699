/*
 * Ten policies numbered 0 to 9; NegativeForAll aliases Unlimited (2) and NegativeForMainOnly
 * aliases Limited (1).
 */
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
        Approve,
        ApplicationEnteredNegative,
        NegativeForAll = Unlimited,
        NegativeForMainOnly = Limited
    }
}
