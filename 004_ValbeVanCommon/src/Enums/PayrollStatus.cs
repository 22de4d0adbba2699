namespace ValbeVan.Common.Enums
{
    public enum PayrollStatus
    {
        Pending,
        Approved,
        Completed,
        Valid,
        Paid,
        Authorized = Approved
    }
}
