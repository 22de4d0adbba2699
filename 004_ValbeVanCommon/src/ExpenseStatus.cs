/*
 * Four expense states numbered 0 to 3, Pending being zero.
 */
namespace ValbeVan.Common
{
    public enum ExpenseStatus
    {
        Pending = 0,
        Approved = 1,
        Progress = 2,
        Completed = 3
    }
}
