/*
 * Enum listing nine kinds of hardware and volume identifiers, numbered 0 to 8 in declaration
 * order.
 */
namespace ValbeVan.Common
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
