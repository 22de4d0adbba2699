/*
 * Line kinds in sales reports, Product 0 through RoomChange 5.
 */
namespace ValbeVan.Common.Enums
{
    public enum SalesReportItemType
    {
        Product,
        Service,
        Combo,
        Reservation,
        RoomExtension,
        RoomChange
    }
}
