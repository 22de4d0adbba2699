/*
 * Room housekeeping state, Clean 0 to OutOfOrder 4; Vacant and Free equal Clean, and Occupied is
 * pinned at 7.
 */
namespace ValbeVan.Common.Enums
{
    [System.ComponentModel.TypeConverter(typeof(ValbeVan.Common.Extensions.EnumNameConverter))]
    public enum RoomStatus
    {
        Clean,
        Dirty,
        OutOfService,
        HouseUse,
        OutOfOrder,
        Vacant = Clean,
        Free = Clean,
        Occupied = 7,
        OnHouseUse = HouseUse
    }
}
