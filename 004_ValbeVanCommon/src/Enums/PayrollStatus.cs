namespace ValbeVan.Common.Enums
{
    public enum PayrollStatus
    {
        Pending,
        Approved,
        Completed,
        Authorized,
        Valid,
        Paid
    }
}
