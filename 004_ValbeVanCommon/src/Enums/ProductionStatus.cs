namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Lifecycle of a production run; Pending is zero and the default.
    /// </summary>
    public enum ProductionStatus
    {
        Pending,
        InProgress,
        Complete,
        Cancelled,
        Initiated,
        PendingStart,
        FINALIZED,
        Completed = Complete,
        CANCELLED = Cancelled,
        PENDING = Pending,
        STARTED = InProgress
    }
}
