namespace ValbeVan.Common.Enums
{
    public enum ChequeStatus
    {
        Pending,
        Presented,
        Cleared,
        Rejected,
        Returned,
        Replaced,
        Destroyed,
        Fulfilled,
        Dishonored,
        Submitted,
        Received
    }
}
