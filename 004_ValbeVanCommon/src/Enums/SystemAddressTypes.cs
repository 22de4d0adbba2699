/*
 * Kinds of hardware identifier, DisplayAdapter 0 through VolumeSerial 8, with no aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum SystemAddressTypes
    {
        DisplayAdapter,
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
