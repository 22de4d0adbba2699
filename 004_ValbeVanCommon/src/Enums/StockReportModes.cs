namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Comparison applied to a stock total; None disables the filter.
    /// </summary>
    public enum StockReportModes
    {
        None,
        TotalLessThan,
        TotalEqualTo,
        TotalGreaterThan,
        Valuation,
        LessThan,
        EqualTo,
        GreaterThan,
        NoLimit,
        Less,
        Equal,
        More
    }
}
