/*
 * Five meal states numbered 0 to 4, starting at Pending.
 */
namespace ValbeVan.Common
{
    public enum MealStatus
    {
        Pending = 0,
        Preparing = 1,
        Done = 2,
        Served = 3,
        Packed = 4
    }
}
