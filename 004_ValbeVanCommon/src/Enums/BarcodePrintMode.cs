/*
 * Seven print modes numbered 0 to 6; PriceTag is an alias of PriceOnly.
 */
namespace ValbeVan.Common.Enums
{
    public enum BarcodePrintMode
    {
        BarcodeOnly,
        PriceOnly,
        BarcodeAndPrice,
        Prescription,
        TicketBarcode,
        Wholesale,
        Print,
        PriceTag = PriceOnly
    }
}
