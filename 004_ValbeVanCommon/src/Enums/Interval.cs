namespace ValbeVan.Common.Enums
{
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
        Biweekly,
        Bimonthly,
        Quarterly,
        Semiannual,
        Annual
    }
}
