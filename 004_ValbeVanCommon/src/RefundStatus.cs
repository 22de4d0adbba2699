/*
 * Four refund states, Pending 0 through Completed 3.
 */
namespace ValbeVan.Common
{
    public enum RefundStatus
    {
        Pending = 0,
        Rejected = 1,
        Authorized = 2,
        Completed = 3
    }
}
