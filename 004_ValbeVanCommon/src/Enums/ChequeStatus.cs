/*
 * Seven cheque states numbered 0 to 6; Received, Submitted, Fulfilled and Dishonored alias
 * Pending, Presented, Cleared and Rejected.
 */
namespace ValbeVan.Common.Enums
{
    public enum ChequeStatus
    {
        Pending,
        Presented,
        Cleared,
        Rejected,
        Returned,
        Replaced,
        Destroyed,
        Received = Pending,
        Submitted = Presented,
        Fulfilled = Cleared,
        Dishonored = Rejected
    }
}
