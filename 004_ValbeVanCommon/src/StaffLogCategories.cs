/*
 * Six staff log categories numbered 0 to 5, Lateness first.
 */
namespace ValbeVan.Common
{
    public enum StaffLogCategories
    {
        Lateness = 0,
        Absense = 1,
        OtherQueries = 2,
        Warnings = 3,
        Suspension = 4,
        Leave = 5
    }
}
