/*
 * Transaction kind, PURCHASE 0 or OTHERS 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum TransactionType
    {
        PURCHASE,
        OTHERS
    }
}
