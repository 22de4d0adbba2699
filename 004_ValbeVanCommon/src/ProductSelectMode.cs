/*
 * How products are picked: all, by grouping, or selected, 0 to 5.
 */
namespace ValbeVan.Common
{
    public enum ProductSelectMode
    {
        AllProducts = 0,
        Department = 1,
        Category = 2,
        Manufacturer = 3,
        SelectedProducts = 4,
        Brand = 5
    }
}
