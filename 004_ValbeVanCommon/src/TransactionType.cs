/*
 * Enum with two transaction types, PURCHASE as 0 and OTHERS as 1.
 */
namespace ValbeVan.Common
{
    public enum TransactionType
    {
        PURCHASE,
        OTHERS
    }
}
