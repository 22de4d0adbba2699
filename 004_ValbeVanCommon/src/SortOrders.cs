/*
 * Two sort orders: Accending 0 and Descending 1.
 */
namespace ValbeVan.Common
{
    public enum SortOrders
    {
        Accending = 0,
        Descending = 1
    }
}
