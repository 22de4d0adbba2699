/*
 * Three components numbered 0 to 2; ProcessorId, VolumeId and HardDrive are aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum HardwareProfileComponents
    {
        CpuId,
        HDDSeriealNo,
        VolumeSerial,
        ProcessorId = CpuId,
        VolumeId = VolumeSerial,
        HardDrive = HDDSeriealNo
    }
}
