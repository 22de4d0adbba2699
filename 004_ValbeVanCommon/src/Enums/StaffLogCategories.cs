/*
 * Categories of staff log entries, Lateness 0 through Leave 5.
 */
namespace ValbeVan.Common.Enums
{
    public enum StaffLogCategories
    {
        Lateness,
        Absense,
        OtherQueries,
        Warnings,
        Suspension,
        Leave
    }
}
