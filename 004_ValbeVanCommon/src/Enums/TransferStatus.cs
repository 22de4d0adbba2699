/*
 * Transfer state Pending 0 to Received 3; Delivered equals Sent and Closed equals Received.
 */
namespace ValbeVan.Common.Enums
{
    public enum TransferStatus
    {
        Pending,
        Sent,
        Downloaded,
        Received,
        Delivered = Sent,
        Closed = Received
    }
}
