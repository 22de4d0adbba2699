/*
 * Names tax calculation modes; None, the default 0, is neither inclusive nor exclusive.
 */
namespace ValbeVan.Objects
{
    public enum TaxCalculationModes
    {
        None,
        PriceInclussive,
        PriceExclussive
    }
}
