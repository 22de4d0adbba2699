/*
 * Fourteen card kinds numbered 0 to 13 and tagged with EnumNameConverter; Close, Lost, Emmergency
 * and Checkout alias CloseLock, LossReport, Emergency and CheckOut.
 */
namespace ValbeVan.Common.Enums
{
    [System.ComponentModel.TypeConverter(typeof(ValbeVan.Common.Extensions.EnumNameConverter))]
    public enum CardType
    {
        Authorization,
        CloseLock,
        Record,
        RoomNumber,
        TimeSync,
        LossReport,
        GroupNumberSetting,
        Guest,
        CheckOut,
        GroupNumber,
        Emergency,
        Master,
        Floor,
        Building,
        Close = CloseLock,
        Lost = LossReport,
        Emmergency = Emergency,
        Checkout = CheckOut
    }
}
