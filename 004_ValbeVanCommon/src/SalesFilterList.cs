/*
 * Six sales filter fields numbered 0 to 5, Products first.
 */
namespace ValbeVan.Common
{
    public enum SalesFilterList
    {
        Products = 0,
        Category = 1,
        Department = 2,
        Manufacturer = 3,
        Store = 4,
        Transactor = 5
    }
}
