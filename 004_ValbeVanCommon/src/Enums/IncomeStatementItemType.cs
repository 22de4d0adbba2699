/*
 * Values run 0 to 3, then 5, 7 and 9; 4, 6 and 8 are unnamed, and three names are aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum IncomeStatementItemType{
        Sales,
        StockAdjustment,
        SalesTax,
        OtherCostOfSales,
        Expenses = 5,
        OtherIncome = 7,
        NonStock = OtherIncome,
        ReceivedOnAccount = 9,
        DepartmentSales = Sales,
        Expense = Expenses
    }
}
