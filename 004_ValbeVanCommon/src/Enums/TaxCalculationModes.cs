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
        AfterDiscount,
        IncludedOutright,
        ExcludedByDefault,
        Inclusive = PriceInclussive
    }
}
