/*
 * Repeat intervals, None at 0 then Daily 1 through Annually 8.
 */
namespace ValbeVan.Common
{
    public enum Interval
    {
        None = 0,
        Daily,
        Weekly,
        BiWeekly,
        Monthly,
        BiMonthly,
        Quaterly,
        Semiannually,
        Annually
    }
}
