/*
 * Income statement line kinds numbered 0 to 7; values 4 and 6 are unnamed.
 */
namespace ValbeVan.Common
{
    public enum IncomeStatementItemType
    {
        Sales = 0,
        StockAdjustment = 1,
        SalesTax = 2,
        OtherCostOfSales = 3,
        Expenses = 5,
        OtherIncome = 7
    }
}
