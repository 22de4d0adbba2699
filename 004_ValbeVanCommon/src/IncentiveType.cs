/*
 * Two incentive kinds with implicit values: Incentives 0, Samples 1.
 */
namespace ValbeVan.Common
{
    public enum IncentiveType
    {
        Incentives,
        Samples
    }
}
