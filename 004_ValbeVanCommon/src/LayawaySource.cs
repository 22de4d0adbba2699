/*
 * Seven origins for a layaway, numbered 0 to 6, Sales being 0.
 */
namespace ValbeVan.Common
{
    public enum LayawaySource
    {
        Sales = 0,
        Presales = 1,
        Wholesale = 2,
        Proforma = 3,
        Purchase = 4,
        StoreTransfer = 5,
        OutletTransfer = 6
    }
}
