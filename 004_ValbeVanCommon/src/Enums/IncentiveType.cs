namespace ValbeVan.Common.Enums
{
    public enum IncentiveType
    {
        Incentives,
        Samples
    }
}
