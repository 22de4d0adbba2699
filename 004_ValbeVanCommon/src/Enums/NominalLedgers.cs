/*
 * FinanceExpenses to CostOfSales take 0 to 5, and the rest are set explicitly from 7 to 12, so 6
 * has no name.
 */
namespace ValbeVan.Common.Enums
{
    public enum NominalLedgers
    {
        FinanceExpenses,
        DistributionExpenses,
        CurrentAssets,
        CurrentLiabilities,
        PrepaidAccounts,
        CostOfSales,
        NoneCurrentAssets = 7,
        NoneCurrentLiabilities = 8,
        OperatingExpenses = 9,
        NonOperatingExpenses = 10,
        AdministrativeExpenses = 11,
        Revenue = 12
    }
}
