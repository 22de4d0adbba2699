/*
 * Report item kinds with implicit values, Product 0 through RoomChange 5.
 */
namespace ValbeVan.Common
{
    public enum SalesReportItemType
    {
        Product = 0,
        Service,
        Combo,
        Reservation,
        RoomExtension,
        RoomChange,
    }
}
