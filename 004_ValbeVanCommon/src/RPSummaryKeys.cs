/*
 * Six grouping keys numbered 0 to 5, Transactor first.
 */
namespace ValbeVan.Common
{
    public enum RPSummaryKeys
    {
        Transactor = 0,
        Day = 1,
        Week = 2,
        Month = 3,
        Quater = 4,
        Outlet = 5
    }
}
