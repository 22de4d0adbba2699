/*
 * Who an order goes to: Supplier 0 or Outlet 1.
 */
namespace ValbeVan.Common
{
    public enum OrderRecipientType
    {
        Supplier = 0,
        Outlet = 1
    }
}
