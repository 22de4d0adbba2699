/*
 * Three ledger filters: All is 0, Receivable is 1, Payable is 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum LedgerSummaryType
    {
        All,
        Receivable,
        Payable
    }
}
