/*
 * Action a scheduled task performs; Expense, value 0, is the only member.
 */
namespace ValbeVan.Common.Enums
{
    public enum ScheduledTaskActionType
    {
        Expense
    }
}
