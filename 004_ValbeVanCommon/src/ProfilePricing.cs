/*
 * Three profile pricing methods numbered 0 to 2.
 */
namespace ValbeVan.Common
{
    public enum ProfilePricing
    {
        MockOnPrice = 0,
        MarkupCost = 1,
        DiscountOnPrice = 2
    }
}
