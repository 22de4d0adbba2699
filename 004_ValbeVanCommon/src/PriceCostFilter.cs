/*
 * Filters comparing price to cost: greater 0, equal 1, less 2.
 */
namespace ValbeVan.Common
{
    public enum PriceCostFilter
    {
        PriceGreaterThanCost = 0,
        PriceEqualToCost = 1,
        PriceLessThanCost = 2
    }
}
