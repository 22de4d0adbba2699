/*
 * Classifies a premium as basic pay, an allowance or a deduction, valued 0 to 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum PremiumTypes
    {
        Basic,
        Allowance,
        Deduction
    }
}
