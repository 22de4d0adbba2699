/*
 * Stock report comparisons: None 0, then less, equal and greater.
 */
namespace ValbeVan.Common
{
    public enum StockReportModes
    {
        None = 0,
        TotalLessThan = 1,
        TotalEqualTo = 2,
        TotalGreaterThan = 3
    }
}
