/*
 * Enum with two transfer types, Store as 0 and Outlet as 1.
 */
namespace ValbeVan.Common
{
    public enum TransferType
    {
        Store, Outlet
    }
}
