/*
 * Daily is 0 here but 1 in TaskFrequency, so casting between the two shifts the meaning.
 */
namespace ValbeVan.Common.Enums
{
    public enum ScheduleFrequency
    {
        Daily,
        Weekly,
        Monthly,
        Quarterly,
        Yearly
    }
}
