namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// None is zero, meaning no tax is applied to the price.
    /// </summary>
    public enum TaxCalculationModes
    {
        None,
        PriceInclussive,
        PriceExclussive,
        Normal,
        Inclusive,
        AfterDiscount,
        IncludedOutright,
        ExcludedByDefault
    }
}
