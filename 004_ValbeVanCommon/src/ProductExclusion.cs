/*
 * Exclusion levels 0 to 5; RateTimesOneHalf is 1, so values aren't the rates.
 */
namespace ValbeVan.Common
{
    public enum ProductExclusion
    {
        None = 0,
        RateTimesOneHalf = 1,
        RateTimesTwo = 2,
        RateTimesThree = 3,
        RateTimesFour = 4,
        RateTimesFive = 5,
    }
}
