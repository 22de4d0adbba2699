/*
 * Four discount scopes numbered 0 to 3; Cart is an alias of Total.
 */
namespace ValbeVan.Common.Enums
{
    public enum DiscountMode
    {
        Total,
        CartItem,
        Item,
        Quantity,
        Cart = Total
    }
}
