/*
 * Stock report thresholds: None 0, then less-than, equal-to and greater-than totals 1 to 3.
 */
namespace ValbeVan.Common.Enums
{
    public enum StockReportModes
    {
        None,
        TotalLessThan,
        TotalEqualTo,
        TotalGreaterThan,
        /// <summary>
        /// Valuation and NoLimit both equal None, so a switch cannot give them separate branches.
        /// </summary>
        Valuation = None,
        LessThan = TotalLessThan,
        Less = TotalLessThan,
        EqualTo = TotalEqualTo,
        Equal = TotalEqualTo,
        GreaterThan = TotalGreaterThan,
        More = TotalGreaterThan,
        NoLimit = None
    }
}
