/*
 * Numbers three hardware identifier kinds 0 to 2, CpuId first.
 */
namespace ValbeVan.Common
{
    public enum HardwareProfileComponents
    {
        CpuId = 0,
        HDDSeriealNo = 1,
        VolumeSerial = 2
    }
}
