namespace ValbeVan.Common.Enums
{
    public enum ChartItemType
    {
        Monthly,
        ThisMonth,
        Today
    }
}
