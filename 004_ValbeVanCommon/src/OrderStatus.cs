/*
 * Three order states: Pending 0, Supplied 1, Expired 2.
 */
namespace ValbeVan.Common
{
    public enum OrderStatus
    {
        Pending = 0,
        Supplied = 1,
        Expired = 2
    }
}
