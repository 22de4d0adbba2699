/*
 * Implicit positions 0 to 3: Code, Description, Price, Quantity.
 */
namespace ValbeVan.Common
{
    public enum RefundItemSerializeIndex
    {
        Code = 0,
        Description,
        Price,
        Quantity
    }
}
