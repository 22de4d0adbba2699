namespace ValbeVan.Common.Enums
{
    public enum ChartItemType
    {
        Monthly,
        ThisMonth,
        Today,
        Sales,
        Department,
        Invoice,
        POS
    }
}
