/*
 * Transfer states with explicit values 0 to 3, fixed regardless of member order.
 */
namespace ValbeVan.Objects
{
    public enum TransferStatus
    {
        Pending = 0,
        Sent = 1,
        Downloaded = 2,
        Received = 3
    }
}
