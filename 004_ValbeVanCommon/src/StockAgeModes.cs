/*
 * Stock age modes: None -1, then Supply 0, Adjustment 6, Transfer 8, matching StockTypes Supply,
 * AdjustIn and TransferIn.
 */
namespace ValbeVan.Common
{
    public enum StockAgeModes
    {
        None = -1,
        Supply = 0,
        Adjustment = 6,
        Transfer = 8
    }
}
