/*
 * Three item kinds numbered 0 to 2; Expense is an alias of Expenses.
 */
namespace ValbeVan.Common.Enums
{
    public enum AccountItemTypes{
        Expenses,
        CostOfSales,
        ServiceCharge,
        Expense = Expenses
    }
}
