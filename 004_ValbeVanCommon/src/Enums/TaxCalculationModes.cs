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
        /// <summary>
        /// The carts' names: Normal and ExcludedByDefault take the tax out of a price that holds
        /// it; Inclusive, AfterDiscount and IncludedOutright add it on top of the price.
        /// </summary>
        Normal = PriceInclussive,
        AfterDiscount = PriceExclussive,
        IncludedOutright = PriceExclussive,
        ExcludedByDefault = PriceInclussive,
        Inclusive = PriceExclussive
    }
}
