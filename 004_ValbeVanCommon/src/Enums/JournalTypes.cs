namespace ValbeVan.Common.Enums
{
    /// <summary>
    /// Warning!!! Do not change the values 
    /// </summary>
    public enum JournalTypes
    {
        /// <summary>
        /// Values are implied by order, so new members go only at the end.
        /// </summary>
        ProductPurchase,
        Sales,
        Interest,
        Deposit,
        RefundPayment,
        Incomes,
        Expenses,
        StaffLoan,
        Payroll,
        SupplyRefund,
        PayOut,
        AccountPostings,
        SalesTax,
        Reversal,
        InternalTransfer,
        Expenditure,
        Commission,
        ExternalLoan,
        Reservation,
        CancelledReservation,
        RoomExtension,
        RoomUpgrade,
        RoomDowngrade,
        PrepaidExpenses,
        AssetPurchase,
        Depreciation,
        ConsumableExpense
    }
}
