/*
 * Marital statuses with implicit values, Single 0 through Widowed 4.
 */
namespace ValbeVan.Common
{
    public enum Marital
    {
        Single = 0,
        Married,
        Separated,
        Divorced,
        Widowed
    }
}
