/*
 * Room states with implicit values, Clean 0 through OutOfOrder 4.
 */
namespace ValbeVan.Common
{
    public enum RoomStatus
    {
        Clean = 0,
        Dirty,
        OutOfService,
        HouseUse,
        OutOfOrder
    }
}
