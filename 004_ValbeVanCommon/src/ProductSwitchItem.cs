/*
 * Six product flags numbered 0 to 5, Taxable being zero.
 */
namespace ValbeVan.Common
{
    public enum ProductSwitchItem
    {
        Taxable = 0,
        Watched = 1,
        RawMaterial = 2,
        Online = 3,
        Active = 4,
        Produce = 5
    }
}
