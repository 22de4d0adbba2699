/*
 * Genotypes with Unknown at 0, then AA 1, AS 2, SS 3.
 */
namespace ValbeVan.Common
{
    public enum Genotype
    {
        Unknown = 0,
        AA,
        AS,
        SS
    }
}
