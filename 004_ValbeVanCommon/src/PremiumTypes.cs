/*
 * Three premium kinds: Basic 0, Allowance 1, Deduction 2.
 */
namespace ValbeVan.Common
{
    public enum PremiumTypes
    {
        Basic = 0,
        Allowance = 1,
        Deduction = 2
    }
}
