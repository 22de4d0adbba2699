namespace ValbeVan.Common
{
    /// <summary>
    /// Sql Commands that are executed on the cloud to handle
    /// the effects of stock balances adjustment
    /// </summary>
    public enum SyncCommandType
    {
        StockAdjustment = 0,

        StockPurchase = 1
    }
}
