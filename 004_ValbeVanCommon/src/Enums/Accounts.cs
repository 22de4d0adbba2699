namespace ValbeVan.Common.Enums
{
    public enum Accounts
    {
        /// <summary>
        /// Values come from Defaults.Accounts so the enum and the constants always agree.
        /// </summary>
        Main = Configuration.Defaults.Accounts.Main,
        Cash = Configuration.Defaults.Accounts.Cash,
        Receivables = Configuration.Defaults.Accounts.Receivables,
        Payables = Configuration.Defaults.Accounts.Payables,
        Purchases = Configuration.Defaults.Accounts.Purchases,
        Sales = Configuration.Defaults.Accounts.Sales,
        Salary = Configuration.Defaults.Accounts.Salary,
        /// <summary>
        /// Tagged as cost of sales, but it is general cost that would appear on the income statements
        /// </summary>
        GeneralCostOfSales = Configuration.Defaults.Accounts.GeneralCostOfSales,
        SalesTax = Configuration.Defaults.Accounts.SalesTax,
        Income = Configuration.Defaults.Accounts.Income,
        /// <summary>
        /// Shouldn't affect loss
        /// </summary>
        Expenditure = Configuration.Defaults.Accounts.Expenditure,
        /// <summary>
        /// Value 20 leaves a gap after Expenditure; custom accounts begin at 21.
        /// </summary>
        OperationalExpenses = Configuration.Defaults.Accounts.OperationalExpenses
    }
}
