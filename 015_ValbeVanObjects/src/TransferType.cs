/*
 * Tells whether a transfer is of type store (0) or outlet (1).
 */
namespace ValbeVan.Objects
{
    public enum TransferType
    {
        Store = 0,
        Outlet = 1
    }
}
