/*
 * Three values numbered 0 to 2. Sales and Invoice both alias Monthly, Department aliases ThisMonth
 * and POS aliases Today.
 */
namespace ValbeVan.Common.Enums
{
    public enum ChartItemType
    {
        Monthly,
        ThisMonth,
        Today,
        Sales = Monthly,
        Department = ThisMonth,
        Invoice = Monthly,
        POS = Today
    }
}
