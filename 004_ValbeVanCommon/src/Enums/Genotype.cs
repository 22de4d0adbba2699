/*
 * Unknown sits at zero, then AA, AS and SS take 1 to 3.
 */
namespace ValbeVan.Common.Enums
{
    public enum Genotype
    {
        Unknown,
        AA,
        AS,
        SS
    }
}
