namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Every stock movement kind. Most come as In and Out pairs, but not in a fixed order, so no
    /// parity rule can tell direction. StockAgeModes reuses Supply, AdjustIn and TransferIn, so
    /// reordering shifts those too.
    /// </summary>
    public enum StockTypes
    {
        Supply,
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
        ComboIn,
        /// <summary>
        /// Carries an opening balance forward rather than recording a movement.
        /// </summary>
        ForwardingBalance,
        SamplesIn,
        SamplesOut,
        ExpenseConsumableOut,
        ExpenseConsumableIn,
        OutletTransferIn,
        OutletTransferOut,
        StockAdjustment,
        Purchase,
        Refund,
        CustomerRewardSend,
        CustomerRewardReceived,
        SupplierRewardSend,
        SupplierRewardReceived,
        Combo,
        Out,
        InvoicedFreeAsPromo,
        Exchange,
        Stock,
        Adjustment,
        Adjusted,
        MovedOut,
        MoveIn,
        StockCounted,
        StockCulled,
        ServiceCombo,
        DISSEMBLE,
        DISSEMBLE_OUTPUT,
        INPUT,
        OUTPUT
    }
}
