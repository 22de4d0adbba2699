/*
 * Two recipient kinds: Supplier is 0 and Outlet is 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum OrderRecipientType{
        Supplier,
        Outlet
    }
}
