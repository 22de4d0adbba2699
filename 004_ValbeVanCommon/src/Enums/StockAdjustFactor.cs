/*
 * Sign multiplier for stock changes; a quantity of 5 times DecreaseStock gives -5.
 */
namespace ValbeVan.Common.Enums
{
    public enum StockAdjustFactor
    {
        DecreaseStock = -1,
        IncreaseStock = 1
    }
}
