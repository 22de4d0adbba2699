namespace ValbeVan.Common.Enums
{
    public enum IncentiveType
    {
        Incentives,
        Samples,
        Incentive,
        Sample,
        Regular,
        Stock,
        Product
    }
}
