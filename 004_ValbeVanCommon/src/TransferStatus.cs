/*
 * Enum of four transfer statuses, Pending as 0 through Received as 3.
 */
namespace ValbeVan.Common
{
    public enum TransferStatus
    {
        Pending = 0,
        Sent,
        Downloaded,
        Received
    }
}
