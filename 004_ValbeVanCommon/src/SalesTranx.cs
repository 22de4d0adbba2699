/*
 * Sales transaction filters with gaps in their values: 0, 1, 4, 5 and 9.
 */
namespace ValbeVan.Common
{
    public enum SalesTranx
    {
        All = 0,
        SalesAndRefund = 1,
        SalesOnly = 4,
        RefundOnly = 5,
        OutletTransfer = 9
    }
}
