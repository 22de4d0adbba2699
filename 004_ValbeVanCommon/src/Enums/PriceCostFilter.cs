namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Filter comparing a product's selling price against its cost price.
    /// </summary>
    public enum PriceCostFilter
    {
        PriceGreaterThanCost,
        PriceEqualToCost,
        PriceLessThanCost,
        Profit,
        NoProfit,
        Loss,
        PriceGtCost,
        PriceEqCost,
        PriceLtCost
    }
}
