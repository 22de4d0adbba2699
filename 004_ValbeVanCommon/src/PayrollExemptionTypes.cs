/*
 * Two payroll exemption kinds: Lateness 0 and Overtime 1.
 */
namespace ValbeVan.Common
{
    public enum PayrollExemptionTypes
    {
        Lateness = 0,
        Overtime = 1
    }
}
