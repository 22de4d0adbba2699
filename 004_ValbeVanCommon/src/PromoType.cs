/*
 * Five promotion kinds, Coupon 0 through BuyGetFree 4.
 */
namespace ValbeVan.Common
{
    public enum PromoType
    {
        Coupon = 0,
        Point = 1,
        Gift = 2,
        Discount = 3,
        BuyGetFree = 4
    }
}
