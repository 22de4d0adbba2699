/*
 * Ten birthday filters numbered 0 to 9, with None at zero as the default.
 */
namespace ValbeVan.Common.Enums
{
    public enum BirthdayFilters
    {
        None,
        Today,
        Tomorrow,
        ThisWeek,
        ThisMonth,
        NextWeek,
        NextMonth,
        Next3Days,
        Next7Days,
        Next30Days
    }
}
