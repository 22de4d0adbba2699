/*
 * Fixed ids for system transactors under Defaults; ids 4 to 6 and 11 to 16 have no constant here.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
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
            /// <summary>
            /// OpenMarket holds 17, the same value as MaxSystemId below.
            /// </summary>
            public const int OpenMarket = 17;
            //Adjust this value when new system transactors are added
            public const int MaxSystemId = 17;
        }
    }
}
