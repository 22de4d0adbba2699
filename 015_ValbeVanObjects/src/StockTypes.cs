/*
 * Enumerates every kind of stock movement, with in and out directions as separate members.
 */
namespace ValbeVan.Objects
{
    /// <summary>
    /// E.g.: Supplies, StockOuts, Sales, Transfers, etc
    /// </summary>
    public enum StockTypes
    {
        /// <summary>
        /// Supply is pinned at 0 and the rest count up by one, so inserting a member mid-list
        /// shifts later values, including AdjustIn (6) and TransferIn (8) used by StockAgeModes.
        /// </summary>
        Supply = 0,
        SupplyRefund,
        StockOut,
        StockIn,
        Sales,
        SalesRefund,
        AdjustIn,
        AdjustOut,
        TransferIn,
        TransferOut,
        ProductionOut,
        ServiceOut,
        IncentiveIn,
        IncentiveOut,
        ProductionIn,
        PackingIn,
        PackingOut,
        UnpackingIn,
        UnpackingOut,
        GiftOut,
        GiftIn,
        ServiceIn,
        ComboOut,
        ComboIn
    }
}
