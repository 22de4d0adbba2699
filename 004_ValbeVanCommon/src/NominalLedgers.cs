/*
 * Numbers twelve nominal ledger groups from 0 to 12 with 6 left unnamed, so casting 6 yields no
 * named member.
 */
namespace ValbeVan.Common
{
    public enum NominalLedgers
    {
        FinanceExpenses = 0,
        DistributionExpenses = 1,
        CurrentAssets = 2,
        CurrentLiabilities = 3,
        PrepaidAccounts = 4,
        CostOfSales = 5,
        NoneCurrentAssets = 7,
        NoneCurrentLiabilities = 8,
        OperatingExpenses = 9,
        NonOperatingExpenses = 10,
        AdministrativeExpenses = 11,
        Revenue = 12,
    }
}
