/*
 * Period units valued 1, 7, 30 and 365, the days each spans.
 */
namespace ValbeVan.Common
{
    public enum PeriodOptions
    {
        Days = 1,
        Weeks = 7,
        Months = 30,
        Year = 365
    }
}
