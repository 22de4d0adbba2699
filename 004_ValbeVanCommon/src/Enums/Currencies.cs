/*
 * Values equal the ISO 4217 numeric codes, so no member is zero.
 */
namespace ValbeVan.Common.Enums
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
