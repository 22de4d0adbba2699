/*
 * None is 0; the two providers use explicit values 5 and 6.
 */
namespace ValbeVan.Common.Enums
{
    public enum POSTerminalProviders
    {
        None,
        MoniePoint = 5,
        HydrogenPayTcp = 6
    }
}
