/*
 * Signs for a stock change: DecreaseStock -1, IncreaseStock 1; no member is 0.
 */
namespace ValbeVan.Common
{
    public enum StockAdjustFactor
    {
        DecreaseStock = -1,
        IncreaseStock = 1
    }
}
