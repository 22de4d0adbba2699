/*
 * Promotion kinds valued 0 to 4; CashBack is pinned at 6, leaving 5 unused.
 */
namespace ValbeVan.Common.Enums
{
    public enum PromoType
    {
        Coupon,
        Point,
        Gift,
        Discount,
        BuyGetFree,
        CashBack = 6
    }
}
