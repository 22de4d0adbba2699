/*
 * Gives fixed integer ids to the built-in accounts, held as constants in a nested class of the
 * shared partial Defaults class.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class Accounts
        {
            // 0 - 20 are Reserved for Backward Compatibility

            public const int Main = 0;
            public const int Cash = 1;
            public const int Receivables = 2;
            public const int Payables = 3;
            public const int Purchases = 4;
            public const int Sales = 5;
            public const int Salary = 6;
            public const int GeneralCostOfSales = 7;
            public const int SalesTax = 8;
            public const int Income = 9;
            public const int Expenditure = 10;
            public const int OperationalExpenses = 20;
            /// <summary>
            /// First id after OperationalExpenses (20); ids 11 to 19 have no constant here.
            /// </summary>
            public const int StartOfCustomAccounts = 21;
        }
    }
}
