/*
 * Price source for a proforma: Wholesale 0 and Retail 1 with aliases, and Local pinned at 4.
 */
namespace ValbeVan.Common.Enums
{
    [System.ComponentModel.TypeConverter(typeof(ValbeVan.Common.Extensions.EnumNameConverter))]
    public enum ProformaSource
    {
        Wholesale,
        Retail,
        CurrentPrice = Retail,
        Trade = Wholesale,
        Local = 4,
        WHOLE_SALE = Wholesale
    }
}
