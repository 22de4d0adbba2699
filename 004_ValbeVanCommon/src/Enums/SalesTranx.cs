/*
 * Transaction filters with gaps; Wholesale follows OutletTransfer 9 and so is 10, while Retail is
 * pinned at 12.
 */
namespace ValbeVan.Common.Enums
{
    public enum SalesTranx
    {
        All,
        SalesAndRefund = 1,
        SalesOnly = 4,
        RefundOnly = 5,
        OutletTransfer = 9,
        Wholesale,
        Invoices = SalesOnly,
        Retail = 12
    }
}
