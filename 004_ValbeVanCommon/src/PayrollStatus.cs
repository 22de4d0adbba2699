/*
 * Three payroll states: Pending 0, Approved 1, Completed 2.
 */
namespace ValbeVan.Common
{
    public enum PayrollStatus
    {
        Pending = 0,
        Approved = 1,
        Completed = 2
    }
}
