/*
 * Tax handling mode: Transaction 0 or Generated 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum TaxManageMode
    {
        Transaction,
        Generated
    }
}
