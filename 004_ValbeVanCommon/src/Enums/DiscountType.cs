/*
 * Two discount kinds: Percentage is 0 and Fixed is 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum DiscountType{
        Percentage,
        Fixed
    }
}
