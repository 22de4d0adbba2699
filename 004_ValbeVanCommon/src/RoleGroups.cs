/*
 * Numbers 27 role groups from 0 to 26 with explicit values; blank lines split them into clusters
 * without affecting any number.
 */
namespace ValbeVan.Common
{
    public enum RoleGroups
    {
        Stores = 0,
        Products = 1,
        Stocks = 2,

        Transactors = 3,
        Staffs = 4,

        Miscellaneous = 5,
        Accounts = 6,
        Payroll = 7,
        Sales = 8,

        TransactionsReport = 9,
        InventoryReport = 10,

        AccountsReport = 11,
        TransactorsReport = 12,
        StaffsReport = 13,
        DataManagement = 14,

        Clinic = 15,
        Laboratory = 16,
        MedicalReport = 17,
        SalesReport = 18,
        Ward = 19,

        Properties = 20,
        Expenses = 21,
        Assets = 22,

        HotelFrontDesk = 23,
        /// <summary>
        /// _Vacant occupies 24; the members after it still carry explicit 25 and 26.
        /// </summary>
        _Vacant = 24,
        Productions = 25,
        CashControl = 26
    }
}
