/*
 * Sync command kinds 0 to 2; the upper-case names alias purchase and adjustment.
 */
namespace ValbeVan.Common.Enums
{
    public enum SyncCommandType
    {
        StockAdjustment,
        StockPurchase,
        OutletTransfer,
        PURCHASE_COMMAND = StockPurchase,
        STOCK_ADJUSTMENT = StockAdjustment
    }
}
