/*
 * Four production states: Pending 0 through Cancelled 3.
 */
namespace ValbeVan.Common
{
    public enum ProductionStatus
    {
        Pending = 0,
        InProgress = 1,
        Complete = 2,
        Cancelled = 3
    }
}
