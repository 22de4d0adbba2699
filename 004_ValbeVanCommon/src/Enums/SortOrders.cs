/*
 * Sort direction: Accending 0, Descending 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum SortOrders
    {
        Accending,
        Descending
    }
}
