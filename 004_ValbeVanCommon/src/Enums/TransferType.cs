/*
 * Transfer kinds Store 0, Outlet 1, Transfer 2, Physical 3, Logical 4.
 */
namespace ValbeVan.Common.Enums
{
    public enum TransferType
    {
        Store,
        Outlet,
        Transfer,
        Physical,
        Logical
    }
}
