/*
 * Enum of three tax calculation modes; None is 0 and therefore the default value.
 */
namespace ValbeVan.Common
{
    public enum TaxCalculationModes
    {
        None,
        PriceInclussive,  
        PriceExclussive,
    }
}
