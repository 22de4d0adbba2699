/*
 * Holds compile-time numeric and string defaults grouped by area. As consts, their values are
 * copied into calling assemblies at compile time. The Accounts group feeds the values of the
 * Accounts enum, so changing a constant there changes that enum too. Some constants share a value,
 * such as Outlets.All and Cloud or Stores.Transit and NoStore, so code comparing against them
 * cannot tell them apart.
 */
namespace ValbeVan.Common.Configuration
{
    public static class Defaults
    {
        public static class Outlets
        {
            public const int All = 0;
            public const int Cloud = 0;
        }

        /// <summary>
        /// Reserved transactor ids, with gaps between them; MaxSystemId repeats the highest one,
        /// OpenMarket's 17.
        /// </summary>
        public static class Transactors
        {
            public const int CashCustomer = 0;
            public const int Expenses = 1;
            public const int GeneralAccounts = 2;
            public const int Host = 3;
            public const int Admin = 7;
            public const int Outlets = 8;
            public const int TaxAgencies = 9;
            public const int ArchiveCustomer = 10;
            public const int ExternalIntegrationUser = 11;
            public const int OpenMarket = 17;
            
            public const int MaxSystemId = 17;

            /// <summary>
            /// 36500 days is 100 years of 365 days.
            /// </summary>
            public const int LastActivityDaysAgo = 36500;
        }

        public static class TransactorNames
        {
            public const string CashCustomer = "Cash Customer";
            public const string ExternalIntegration = "integration";
        }


        public static class AttendanceGroups
        {
            public const int None = 0;
        }

        public static class Accounts
        {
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
            /// First id after the built-in accounts. The largest built-in id is OperationalExpenses
            /// at 20, and 11 to 19 have no constant here.
            /// </summary>
            public const int StartOfCustomAccounts = 21;
        }

        public static class Sync
        {
            public const int CloudIntervalMinutes = 10;
            public const int WebStoreIntervalMinutes = 15;
        }

        public static class Payment
        {
            public const int HydrogenPayTcpPort = 5554;
        }

        public static class Region
        {
            public const int Unknown = 0;
        }

        public static class Religion
        {
            public const int Unknown = 0;
        }

        public static class PriceProfile
        {
            public const int None = -1;
            public const int Retail = 0;
        }

        public static class Stores
        {
            public const int Transit = -1; //A general transit that feeds all stores

            public const int NoStore = -1;
        }

        public static class AdjustmentType
        {
            public const int GeneralStockTaking = 0;
        }

        public static class PointOfSales
        {
            public const int Unregistered = 0;
        }

        public static class StockCounts
        {
            /// <summary>
            /// NoLocation is 0 while AllLocations is -1, so the two sentinels differ in sign.
            /// </summary>
            public const int NoLocation = 0;
            /// <summary>
            /// A generic collection of stock from all sources.
            /// </summary>
            public const int AllLocations = -1;
        }

        public static class InternetCache
        {
            public const int TtlMinutes = 30;
        }

        public static class BitelStringIndex
        {
            /// <summary>
            /// Zero-based positions. TerminalId through PAN match BitelPaymentDetailsIndex, but
            /// AuthCode is 6 here and 8 in that enum.
            /// </summary>
            public const int TerminalId = 0;
            public const int TransactionNo = 1;
            public const int PaymentType = 2;
            public const int Brand = 3;
            public const int AID = 4;
            public const int PAN = 5;
            public const int AuthCode = 6;
        }

        public static class Invoices
        {
            public const int BatchSize = 20;
            public const int NoBatch = 0;
            public const int PageSize = 20;
        }

        public static class PredefinedUserRoles
        {
            /// <summary>
            /// The numbers are kept as one comma-separated string, not an array.
            /// </summary>
            public const string ExternalIntegration = "4,11,49";
        }

        public static class TransactorUniversalIds
        {
            /// <summary>
            /// Two numbers joined by a dash; the 11 equals Transactors.ExternalIntegrationUser.
            /// </summary>
            public const string ExternalIntegration = "0-11";
        }
    }
}
