/*
 * Enum of five vitals indices, Temperation as 0 through Weight as 4.
 */
namespace ValbeVan.Common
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
