/*
 * Three states numbered 0 to 2; Valid and Authorized alias Approved, and Paid aliases Completed.
 */
namespace ValbeVan.Common.Enums
{
    public enum PayrollStatus
    {
        Pending,
        Approved,
        Completed,
        Valid = Approved,
        Paid = Completed,
        Authorized = Approved
    }
}
