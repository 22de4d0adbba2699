namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Grouping keys for sales summaries; Hour was appended last to keep earlier values.
    /// </summary>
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
        Item,
        ItemName,
        DestinationOutlet,
        TransferTo,
        ConfirmedBy,
        StockRemain,
        Date,
        Departments,
        Categories,
        Manufacturers,
        Items,
        PointOfSales,
        Transactors,
        Calendar,
        Weeks,
        Months,
        Stores,
        Hours,
        Pos
    }
}
