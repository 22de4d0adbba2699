/*
 * Six order states numbered 0 to 5, from Pending to Cancelled.
 */
namespace ValbeVan.Common.Enums
{
    public enum OnlineOrderStatus
    {
        Pending,
        AwaitingPayment,
        AwaitingConfirmation,
        Paid,
        Delivered,
        Cancelled
    }
}
