/*
 * Printer roles, implicitly numbered: Default 0, Receipt 1, Barcode 2.
 */
namespace ValbeVan.Common
{
    public enum Printer
    {
        Default = 0,
        Receipt,
        Barcode
    }
}
