/*
 * Grouping keys for a summary, Transactor 0 through Users 6, with no aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum RPSummaryKeys
    {
        Transactor,
        Day,
        Week,
        Month,
        Quater,
        Outlet,
        Users
    }
}
