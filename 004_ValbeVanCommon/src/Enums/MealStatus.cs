/*
 * Five meal states numbered 0 to 4; Started aliases Preparing and Completed aliases Done.
 */
namespace ValbeVan.Common.Enums
{
    public enum MealStatus{
        Pending,
        Preparing,
        Done,
        Served,
        Packed,
        Started = Preparing,
        Completed = Done
    }
}
