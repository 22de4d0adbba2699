/*
 * None is 0 and Daily is 1; Startup and Now both equal None.
 */
namespace ValbeVan.Common.Enums
{
    public enum TaskFrequency
    {
        None,
        Daily,
        Weekly,
        Monthly,
        Quarterly,
        Yearly,
        Startup = None,
        Now = None
    }
}
