/*
 * Test follows the alias Services (1), so it is 2 and TestProfile is 3.
 */
namespace ValbeVan.Common.Enums
{
    public enum SalesItemType
    {
        Product,
        Service,
        StockItem = Product,
        Products = Product,
        Services = Service,
        Test,
        TestProfile
    }
}
