/*
 * Six online order states numbered 0 to 5, Pending first.
 */
namespace ValbeVan.Common
{
    public enum OnlineOrderStatus
    {
        Pending = 0,
        AwaitingPayment = 1,
        AwaitingConfirmation = 2,
        Paid = 3,
        Delivered = 4,
        Cancelled = 5
    }
}
