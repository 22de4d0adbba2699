/*
 * Two exemption kinds: Lateness is 0 and Overtime is 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum PayrollExemptionTypes
    {
        Lateness,
        Overtime
    }
}
