/*
 * Maps six currency codes to their ISO 4217 numeric values, e.g. USD 840.
 */
namespace ValbeVan.Common
{
    public enum Currencies
    {
        KES = 404,
        NGN = 566,
        ZAR = 710,
        GBP = 826,
        USD = 840,
        GHS = 936
    }
}
