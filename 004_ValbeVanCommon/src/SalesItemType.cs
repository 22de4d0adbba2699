/*
 * Sales item kinds: Product 0 and Service 1.
 */
namespace ValbeVan.Common
{
    public enum SalesItemType
    {
        Product = 0,
        Service = 1
    }
}
