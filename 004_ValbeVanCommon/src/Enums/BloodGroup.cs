/*
 * Unknown sits at zero, followed by eight named blood groups numbered 1 to 8.
 */
namespace ValbeVan.Common.Enums
{
    public enum BloodGroup
    {
        Unknown,
        APositive,
        ANegative,
        ABPositive,
        ABNegative,
        BPositive,
        BNegative,
        OPositive,
        ONegative
    }
}
