/*
 * Ledger summary filters: All 0, Receivable 1, Payable 2.
 */
namespace ValbeVan.Common
{
    public enum LedgerSummaryType
    {
        All = 0,
        Receivable = 1,
        Payable = 2
    }
}
