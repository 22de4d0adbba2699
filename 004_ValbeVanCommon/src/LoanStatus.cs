/*
 * Four loan states numbered 0 to 3, Pending being zero.
 */
namespace ValbeVan.Common
{
    public enum LoanStatus
    {
        Pending = 0,
        Approved = 1,
        Paid = 2,
        Returned = 3
    }
}
