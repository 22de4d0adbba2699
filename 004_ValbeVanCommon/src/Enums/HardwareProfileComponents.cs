namespace ValbeVan.Common.Enums
{
    public enum HardwareProfileComponents
    {
        CpuId,
        HDDSeriealNo,
        VolumeSerial,
        ProcessorId,
        VolumeId,
        HardDrive
    }
}
