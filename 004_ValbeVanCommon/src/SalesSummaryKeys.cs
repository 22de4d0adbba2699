/*
 * Thirteen summary grouping keys 0 to 12; Day, Week, Month and Quarter take 7 to 10, and Hour 12.
 */
namespace ValbeVan.Common
{
    public enum SalesSummaryKeys
    {
        Department = 0,
        Category = 1,
        Manufacturer = 2,
        Product = 3,
        Outlet = 4,
        Transactor = 5,
        Staff = 6,
        Day = 7,
        Week = 8,
        Month = 9,
        Quarter = 10,
        Store = 11,
        Hour = 12
    }
}
