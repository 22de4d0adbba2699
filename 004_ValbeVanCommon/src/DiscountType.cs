/*
 * Discount kinds; default(DiscountType) is Percentage because it equals zero.
 */
namespace ValbeVan.Common
{
    public enum DiscountType
    {
        Percentage = 0,
        Fixed = 1
    }
}
