/*
 * Stock movement kinds with positional values Supply 0 through ExpenseConsumableIn 28, then Stock
 * pinned at 30, Adjustment 31 and Adjusted 32; every name after that is an alias.
 */
namespace ValbeVan.Common.Enums
{
    public enum StockTypes
    {
        /// <summary>
        /// Inserting a member before Stock shifts every following value and can change what
        /// StockAgeModes copies (Supply 0, AdjustIn 6, TransferIn 8).
        /// </summary>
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
        ForwardingBalance,
        SamplesIn,
        SamplesOut,
        ExpenseConsumableOut,
        ExpenseConsumableIn,
        Stock = 30,
        Adjustment,
        Adjusted,
        ServiceCombo = ServiceOut,
        OutletTransferIn = TransferIn,
        OutletTransferOut = TransferOut,
        StockAdjustment = AdjustIn,
        Purchase = Supply,
        Refund = SupplyRefund,
        Exchange = SalesRefund,
        CustomerRewardSend = IncentiveOut,
        CustomerRewardReceived = IncentiveIn,
        SupplierRewardSend = IncentiveOut,
        SupplierRewardReceived = IncentiveIn,
        /// <summary>
        /// Combo and Out equal Sales (4), not ComboOut (22); OUTPUT and INPUT are PackingOut 16 and
        /// PackingIn 15.
        /// </summary>
        Combo = Sales,
        Out = Sales,
        InvoicedFreeAsPromo = GiftOut,
        StockCounted = AdjustIn,
        StockCulled = AdjustOut,
        MovedOut = TransferOut,
        MoveIn = TransferIn,
        OUTPUT = PackingOut,
        INPUT = PackingIn,
        /// <summary>
        /// DISSEMBLE is UnpackingOut (18) and DISSEMBLE_OUTPUT is UnpackingIn (17).
        /// </summary>
        DISSEMBLE = UnpackingOut,
        DISSEMBLE_OUTPUT = UnpackingIn
    }
}
