/*
 * Permission groups valued by position, Stores 0 through Support 27; Document is another name for
 * Miscellaneous (5).
 */
namespace ValbeVan.Common.Enums
{
    public enum RoleGroups
    {
        Stores,
        Products,
        Stocks,
        Transactors,
        Staffs,
        Miscellaneous,
        Accounts,
        Payroll,
        Sales,
        TransactionsReport,
        InventoryReport,
        AccountsReport,
        TransactorsReport,
        StaffsReport,
        DataManagement,
        Clinic,
        Laboratory,
        MedicalReport,
        SalesReport,
        Ward,
        Properties,
        Expenses,
        Assets,
        HotelFrontDesk,
        /// <summary>
        /// _Vacant holds value 24; removing it would shift Productions, CashControl and Support
        /// down by one.
        /// </summary>
        _Vacant,
        Productions,
        CashControl,
        Support,
        Document = Miscellaneous
    }
}
