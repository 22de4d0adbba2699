/*
 * Four order states numbered 0 to 3, with Pending as the default.
 */
namespace ValbeVan.Common.Enums
{
    public enum OrderStatus{
        Pending,
        Supplied,
        Expired,
        Truncated
    }
}
