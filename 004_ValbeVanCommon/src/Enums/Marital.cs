/*
 * Five marital states numbered 0 to 4, with Single first.
 */
namespace ValbeVan.Common.Enums
{
    public enum Marital
    {
        Single,
        Married,
        Separated,
        Divorced,
        Widowed,
    }
}
