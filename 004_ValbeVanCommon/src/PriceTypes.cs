/*
 * Five price kinds, Cost 0 through Wholesale 4.
 */
namespace ValbeVan.Common
{
    public enum PriceTypes
    {
        Cost = 0,
        Retail = 1,
        PriceLevel = 2,
        Profile = 3,
        Wholesale = 4
    }
}
