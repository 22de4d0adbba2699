/*
 * Values are day counts, such as Weeks at 7 and Year at 365; All follows as 366, and no member is
 * zero.
 */
namespace ValbeVan.Common.Enums
{
    public enum PeriodOptions
    {
        Days = 1,
        Weeks = 7,
        Months = 30,
        Year = 365,
        All,
        Day = Days,
        Week = Weeks,
        Month = Months,
        Years = Year
    }
}
