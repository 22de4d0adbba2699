/*
 * Values copy StockTypes: Supply 0, Adjustment 6, Transfer 8; None is -1.
 */
namespace ValbeVan.Common.Enums
{
    public enum StockAgeModes
    {
        None = -1,
        Supply = StockTypes.Supply,
        Adjustment = StockTypes.AdjustIn,
        Transfer = StockTypes.TransferIn
    }
}
