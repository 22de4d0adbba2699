namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Housekeeping state of a room; Clean is zero and the default.
    /// </summary>
    public enum RoomStatus
    {
        Clean,
        Dirty,
        OutOfService,
        HouseUse,
        OutOfOrder,
        Vacant,
        Free,
        Occupied,
        OnHouseUse = HouseUse
    }
}
