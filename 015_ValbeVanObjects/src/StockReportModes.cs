/*
 * Names a total comparison for stock reports; None is the default 0.
 */
namespace ValbeVan.Objects
{
    public enum StockReportModes
    {
        None,
        TotalLessThan,
        TotalEqualTo,
        TotalGreaterThan,
    }
}
