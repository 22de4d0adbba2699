/*
 * Sales filter dimensions Products 0 through Outlets 6; singular and plural spellings share the
 * same value.
 */
namespace ValbeVan.Common.Enums
{
    public enum SalesFilterList
    {
        Products,
        Category,
        Department,
        Manufacturer,
        Store,
        Transactor,
        Outlets,
        Product = Products,
        Categories = Category,
        Departments = Department,
        Manufacturers = Manufacturer
    }
}
