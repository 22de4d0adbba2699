/*
 * Enum with two tax manage modes, Transaction as 0 and Generated as 1.
 */
namespace ValbeVan.Common
{
    public enum TaxManageMode
    {
        Transaction,
        Generated
    }
}
