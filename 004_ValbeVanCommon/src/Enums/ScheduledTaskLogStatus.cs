/*
 * Outcome recorded for a scheduled task run, Success 0 to Skipped 3.
 */
namespace ValbeVan.Common.Enums
{
    public enum ScheduledTaskLogStatus
    {
        Success,
        Failed,
        Pending,
        Skipped
    }
}
