/*
 * Picks how a price compares to cost: three values, 0 to 2, each also reachable under two more
 * alias names.
 */
namespace ValbeVan.Common.Enums
{
    public enum PriceCostFilter
    {
        PriceGreaterThanCost,
        PriceEqualToCost,
        PriceLessThanCost,
        PriceGtCost = PriceGreaterThanCost,
        PriceEqCost = PriceEqualToCost,
        PriceLtCost = PriceLessThanCost,
        /// <summary>
        /// Profit, NoProfit and Loss compare equal to the greater, equal and less cases, so a
        /// switch can label only one name per value.
        /// </summary>
        Profit = PriceGreaterThanCost,
        NoProfit = PriceEqualToCost,
        Loss = PriceLessThanCost
    }
}
