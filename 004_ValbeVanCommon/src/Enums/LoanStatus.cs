/*
 * Four loan states numbered 0 to 3; Closed is an alias of Paid.
 */
namespace ValbeVan.Common.Enums
{
    public enum LoanStatus
    {
        Pending,
        Approved,
        Paid,
        Returned,
        Closed = Paid
    }
}
