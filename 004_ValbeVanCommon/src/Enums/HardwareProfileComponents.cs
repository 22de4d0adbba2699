namespace ValbeVan.Common.Enums
{
    public enum HardwareProfileComponents
    {
        CpuId,
        HDDSeriealNo,
        VolumeSerial
    }
}
