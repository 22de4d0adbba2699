/*
 * Numbers 26 journal kinds from 0 to 25 with explicit values, so each name keeps its integer
 * however members are reordered.
 */
namespace ValbeVan.Common
{
    public enum JournalTypes
    {
        ProductPurchase = 0,
        Sales = 1,
        Interest = 2,
        Deposit = 3,
        RefundPayment = 4,
        Incomes = 5,
        Expenses = 6,
        StaffLoan = 7,
        Payroll = 8,
        SupplyRefund = 9,
        PayOut = 10,
        AccountPostings = 11,
        SalesTax = 12,
        Reversal = 13,
        InternalTransfer = 14,
        Expenditure = 15,
        Commission = 16,
        ExternalLoan = 17,
        Reservation = 18,
        /// <summary>
        /// Reservation-related kinds run 18 to 22; later kinds continue at 23.
        /// </summary>
        CancelledReservation  = 19,
        RoomExtension  = 20,
        RoomUpgrade  = 21,
        RoomDowngrade = 22,
        PrepaidExpenses = 23,
        AssetPurchase = 24,
        Depreciation = 25,
    }
}
