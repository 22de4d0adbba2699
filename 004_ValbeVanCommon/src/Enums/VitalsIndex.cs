/*
 * Vital-sign slots in positional order, Temperation 0 through Weight 4.
 */
namespace ValbeVan.Common.Enums
{
    public enum VitalsIndex
    {
        Temperation,
        PulseRate,
        Breathing,
        BloodPressure,
        Weight
    }
}
