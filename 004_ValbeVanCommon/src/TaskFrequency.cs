/*
 * Enum of task frequencies from None through Yearly, numbered 0 to 5.
 */
namespace ValbeVan.Common
{
    public enum TaskFrequency
    {
        None,
        Daily,
        Weekly,
        Monthly,
        Quarterly,
        Yearly,
    }
}
