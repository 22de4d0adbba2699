namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Scope of products an operation targets; Brand was appended after SelectedProducts.
    /// </summary>
    public enum ProductSelectMode
    {
        AllProducts,
        Department,
        Category,
        Manufacturer,
        SelectedProducts,
        Brand,
        All,
        Supplier,
        ByDepartment,
        ByCategory,
        ByManufacturer,
        BySuppliers,
        ReorderLevel,
        SELECTED,
        ALL,
        DEPARTMENT,
        CATEGORY,
        MANUFACTURER,
        NoSelect,
        Product,
        Departments,
        Categories,
        Manufacturers,
        Item,
        BySupplier
    }
}
