/*
 * Scheduled task state: Active 0, Suspended 1, Stopped 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum ScheduledTaskStatus
    {
        Active,
        Suspended,
        Stopped
    }
}
