/*
 * Twelve device kinds numbered 0 to 11 by declaration order; reordering them changes their values.
 */
namespace ValbeVan.Common.Enums
{
    public enum AttendanceDevices {
        ZKTEco,
        Realand,
        GenericC108U,
        Timmy,
        Yoko,
        YokoByName,
        AT511,
        ZKTecoSerial,
        ZKTecoPin,
        Fingertec,
        FingertecMultiple,
        Fingertec2
    }
}
