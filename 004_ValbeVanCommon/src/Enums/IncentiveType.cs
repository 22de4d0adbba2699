/*
 * Three kinds numbered 0 to 2; four aliases map onto Incentives and Samples.
 */
namespace ValbeVan.Common.Enums
{
    public enum IncentiveType
    {
        Incentives,
        Samples,
        Regular,
        Stock = Incentives,
        Product = Samples,
        Incentive = Incentives,
        Sample = Samples
    }
}
