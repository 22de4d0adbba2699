/*
 * Refund lifecycle Pending 0 to Completed 3; Paid aliases Completed, while Authorised and Approved
 * alias Authorized.
 */
namespace ValbeVan.Common.Enums
{
    public enum RefundStatus
    {
        Pending,
        Rejected,
        Authorized,
        Completed,
        Paid = Completed,
        Authorised = Authorized,
        Approved = Authorized
    }
}
