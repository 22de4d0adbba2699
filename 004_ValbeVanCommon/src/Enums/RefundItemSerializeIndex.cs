/*
 * Values 0 to 3 follow declared order, so reordering members changes each index.
 */
namespace ValbeVan.Common.Enums
{
    public enum RefundItemSerializeIndex
    {
        Code,
        Description,
        Price,
        Quantity
    }
}
