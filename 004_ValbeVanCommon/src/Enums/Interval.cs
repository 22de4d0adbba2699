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
        Biweekly = BiWeekly,
        Bimonthly = BiMonthly,
        Quarterly = Quaterly,
        Semiannual = Semiannually,
        Annual = Annually
    }
}
