namespace ValbeVan.Common.Enums
{
    public enum IncentiveType
    {
        Incentives,
        Samples,
        Regular,
        Stock,
        Product,
        Incentive = Incentives,
        Sample = Samples
    }
}
