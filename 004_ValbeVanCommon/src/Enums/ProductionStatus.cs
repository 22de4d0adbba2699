/*
 * Production run state: Pending 0, InProgress 1, Complete 2, Cancelled 3; the upper-case and
 * past-tense names are aliases.
 */
namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Conversions through TypeDescriptor use EnumNameConverter for this enum.
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(ValbeVan.Common.Extensions.EnumNameConverter))]
    public enum ProductionStatus
    {
        Pending,
        InProgress,
        Complete,
        Cancelled,
        Initiated = Pending,
        PendingStart = Pending,
        FINALIZED = Complete,
        Completed = Complete,
        CANCELLED = Cancelled,
        PENDING = Pending,
        STARTED = InProgress
    }
}
