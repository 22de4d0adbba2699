/*
 * Which printer to use: Default 0, Receipt 1, Barcode 2; Label shares Barcode's value.
 */
namespace ValbeVan.Common.Enums
{
    public enum Printer
    {
        Default,
        Receipt,
        Barcode,
        Label = Barcode
    }
}
