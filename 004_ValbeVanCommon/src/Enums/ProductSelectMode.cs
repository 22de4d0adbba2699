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
        Brand
    }
}
