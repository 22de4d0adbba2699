namespace ValbeVan.Sync.Data.Cloud.Enums;

/// <summary>
/// Commands.Type; the numbers are those of SyncCommandType.
/// </summary>
public enum CommandType
{
    StockAdjustment,
    StockPurchase,
    OutletTransfer
}
