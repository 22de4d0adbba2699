/*
 * Grouping keys for sales summaries, Department 0 through Hour 12, plus PointOfSales pinned at 19
 * and many alias names.
 */
namespace ValbeVan.Common.Enums
{
    public enum SalesSummaryKeys
    {
        Department,
        Category,
        Manufacturer,
        Product,
        Outlet,
        Transactor,
        Staff,
        Day,
        Week,
        Month,
        Quarter,
        Store,
        Hour,
        ItemName = Product,
        /// <summary>
        /// Several aliases reuse other keys: DestinationOutlet is Outlet, TransferTo is Transactor,
        /// ConfirmedBy is Staff and StockRemain is Store.
        /// </summary>
        DestinationOutlet = Outlet,
        TransferTo = Transactor,
        ConfirmedBy = Staff,
        StockRemain = Store,
        Date = Day,
        /// <summary>
        /// Pos aliases PointOfSales, so both are 19.
        /// </summary>
        PointOfSales = 19,
        Calendar = Day,
        Pos = PointOfSales,
        Departments = Department,
        Categories = Category,
        Manufacturers = Manufacturer,
        Items = Product,
        Item = Product,
        Transactors = Transactor,
        Weeks = Week,
        Months = Month,
        Stores = Store,
        Hours = Hour
    }
}
