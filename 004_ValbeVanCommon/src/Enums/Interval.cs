/*
 * Nine recurrence intervals numbered 0 to 8 and tagged with EnumNameConverter; None is zero, and
 * five aliases give alternative spellings that share the same values.
 */
namespace ValbeVan.Common.Enums
{
    [System.ComponentModel.TypeConverter(typeof(ValbeVan.Common.Extensions.EnumNameConverter))]
    public enum Interval
    {
        /// <summary>
        /// Only apply a one time
        /// </summary>
        None,
        Daily,
        Weekly,
        BiWeekly,
        Monthly,
        BiMonthly,
        Quaterly,
        Semiannually,
        Annually,
        Biweekly = BiWeekly,
        Bimonthly = BiMonthly,
        Quarterly = Quaterly,
        Semiannual = Semiannually,
        Annual = Annually
    }
}
