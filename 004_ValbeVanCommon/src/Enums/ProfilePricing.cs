/*
 * How a price profile derives its price, valued 0 to 2 in declared order.
 */
namespace ValbeVan.Common.Enums
{
    public enum ProfilePricing
    {
        MockOnPrice,
        MarkupCost,
        DiscountOnPrice       
    }
}
