/*
 * Trigger kind for a scheduled task: Manual 0 or Automatic 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum ScheduledTaskTriggerType
    {
        Manual,
        Automatic
    }
}
