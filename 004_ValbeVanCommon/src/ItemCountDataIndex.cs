/*
 * Positions 0 to 4 for item count fields, with Skip at -1.
 */
namespace ValbeVan.Common
{
    public enum ItemCountDataIndex
    {
        Skip = -1,
        Code = 0,
        Quantity = 1,
        Expiry = 2,
        TimeStamp = 3,
        Key = 4,
    }
}
