/*
 * Scope used to choose products, AllProducts 0 through ReorderLevel 7, with upper-case, plural and
 * By-prefixed aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum ProductSelectMode
    {
        AllProducts,
        Department,
        Category,
        Manufacturer,
        SelectedProducts,
        Brand,
        Supplier,
        ReorderLevel,
        /// <summary>
        /// NoSelect equals AllProducts, so making no selection is the same value as selecting
        /// everything.
        /// </summary>
        NoSelect = AllProducts,
        /// <summary>
        /// Product and Item equal SelectedProducts (4) rather than having a value of their own.
        /// </summary>
        Product = SelectedProducts,
        Item = SelectedProducts,
        All = AllProducts,
        ALL = AllProducts,
        ByDepartment = Department,
        DEPARTMENT = Department,
        Departments = Department,
        ByCategory = Category,
        CATEGORY = Category,
        Categories = Category,
        ByManufacturer = Manufacturer,
        MANUFACTURER = Manufacturer,
        Manufacturers = Manufacturer,
        SELECTED = SelectedProducts,
        BySuppliers = Supplier,
        BySupplier = Supplier
    }
}
