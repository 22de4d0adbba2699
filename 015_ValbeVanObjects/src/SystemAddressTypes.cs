/*
 * Lists hardware identifier kinds, numbered upward from DisplayAdapter at 0 in declared order.
 */
namespace ValbeVan.Objects
{
    public enum SystemAddressTypes
    {
        DisplayAdapter = 0,
        SCSIAdapter,
        IDEAdapter,
        MACAddress,
        RAM,
        CPUType,
        CPUSerialNo,
        HDDSerial,
        VolumeSerial
    }
}
