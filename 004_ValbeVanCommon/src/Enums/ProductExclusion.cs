/*
 * Rate multipliers from None 0 to RateTimesFive 5; HalfOrder equals RateTimesOneHalf (1).
 */
namespace ValbeVan.Common.Enums
{
    public enum ProductExclusion
    {
        None,
        RateTimesOneHalf,
        RateTimesTwo,
        RateTimesThree,
        RateTimesFour,
        RateTimesFive,
        HalfOrder = RateTimesOneHalf
    }
}
