/*
 * Records an adjustment of one Stock row, with its type, remarks and a UniqueKey string.
 */
namespace ValbeVan.Sync.Data.Local.Entities;

public class StockAdjustment
{
    public int StockAdjustmentId { get; set; }

    public int TypeId { get; set; }

    public string Remarks { get; set; }

    public string UniqueKey { get; set; }

    public int StockId { get; set; }

    public Stock Stock { get; set; }
}
