/*
 * Sort choices in pairs: even values ascending, odd descending, e.g. PriceDesc is 5.
 */
namespace ValbeVan.Common
{
    public enum SaleSortItem
    {
        DescriptionAcs = 0,
        DescriptionDesc = 1,
        QuantityAcs = 2,
        QuantityDesc = 3,
        PriceAcs = 4,
        PriceDesc = 5,
        TotalQuantityAcs = 6,
        TotalQuantityDesc = 7
    }
}
