/*
 * Defines plain data carriers for reporting: ReportFilter takes a date range plus free text, and
 * ReportData is a single wide row type whose properties cover many unrelated figures, none
 * computed from another. Most classes are bare property bags, and the logic sits in a few places.
 * LedgerItem copies three ledger sources into one shape and derives Balance as Credit minus Debit.
 * CustomerRank divides its total by its count, and PriceItem turns its PriceTypes value into a
 * display label. StockData bundles per-store lists that callers must assign after construction.
 */
using System;
using System.Collections.Generic;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    /// <summary>
    /// Date1 and Date2 are independent values; nothing here orders them or checks that Date1
    /// precedes Date2, and when unset both stay DateTime.MinValue.
    /// </summary>
    public class ReportFilter
    {
        public DateTime Date1 { get; set; }
        public DateTime Date2 { get; set; }
        public string OtherDetails { get; set; }
    }
    /// <summary>
    /// Every member is an independent auto-property with no derived values, so TotalMargin,
    /// Balance, Net and similar totals hold only what the caller assigns; they are not computed
    /// from TotalSales, Credit or Gross the way DailySalesGroup.TotalMargin is.
    /// </summary>
    public class ReportData
    {
        public DateTime Date { get; set; }
        public string JournalType { get; set; }
        public string ReceiptNo { get; set; }
        public string Staff { get; set; }
        public decimal Amount { get; set; }
        public decimal Cash { get; set; }
        public string POS { get; set; }
        public string Transactor { get; set; }
        public string PaymentMode { get; set; }
        public string Product { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        public decimal Gross { get; set; }
        public decimal Discount { get; set; }
        public decimal Net { get; set; }
        public string FromStore { get; set; }
        public string ToStore { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalCost { get; set; }
        public decimal TotalMargin { get; set; }
        public string Filter { get; set; }
        /// <summary>
        /// Nullable so a row can record no expiry or no cost at all, which differs from a zero
        /// cost; non-nullable DateTime fields such as ResumptionDate fall back to DateTime.MinValue
        /// instead.
        /// </summary>
        public DateTime? ExpiryDate { get; set; }
        public decimal? Cost { get; set; }
        public string Category { get; set; }
        public string Store { get; set; }
        public string Manufacturer { get; set; }
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public decimal Balance { get; set; }
        public double StockIn { get; set; }
        public double StockOut { get; set; }
        public double WarehouseBalance { get; set; }
        public double ShopBalance { get; set; }
        public double StockBalance { get; set; }
        public string Code { get; set; }
        public decimal WarehouseStockValue { get; set; }
        public decimal ShopStockValue { get; set; }
        public decimal TotalStockValue { get; set; }
        public string FullName { get; set; }
        public string Gender { get; set; }
        public string Region { get; set; }
        public string JobStatus { get; set; }
        public string AgeRange { get; set; }
        public string FamilySize { get; set; }
        public string YearsEducated { get; set; }
        public string Religion { get; set; }
        public decimal Cumulative { get; set; }
        public string Address { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNo { get; set; }
        public string Supplier { get; set; }
        public string Status { get; set; }
        public string RedeemedOn { get; set; }
        public string Processed { get; set; }
        public string Payment { get; set; }
        public string Authourization { get; set; }
        public string Title { get; set; }
        public string Qualification { get; set; }
        public string Designation { get; set; }
        public string BirthDay { get; set; }
        public DateTime ResumptionDate { get; set; }
        public string Username { get; set; }
        public decimal PercentageDiscount { get; set; }
        public string Discounter { get; set; }
        public decimal CreditLimit { get; set; }
        public int DaysLimit { get; set; }
        /// <summary>
        /// Count and Average are separate, so Average is whatever the caller stored and is not a
        /// total divided by Count here.
        /// </summary>
        public int Count { get; set; }
        public decimal Average { get; set; }
        public string Department { get; set; }
        public decimal TotalCredit { get; set; }
        public decimal TotalDebit { get; set; }
        public decimal Receivable { get; set; }
        public decimal Payable { get; set; }
        public string Account { get; set; }
        public string NominalLedger { get; set; }
        public string Location { get; set; }
        public string LocationGroup { get; set; }
        /// <summary>
        /// Members ending in A and B carry two parallel values of the same figure within one row;
        /// nothing in this class relates or sums the pair.
        /// </summary>
        public double QuantityA { get; set; }
        public double QuantityB { get; set; }
        public decimal TotalSalesA { get; set; }
        public decimal TotalSalesB { get; set; }
        public decimal TotalCostA { get; set; }
        public decimal TotalCostB { get; set; }
        public decimal TotalMarginA { get; set; }
        public decimal TotalMarginB { get; set; }
        public string Twitter { get; set; }
        public string Facebook { get; set; }
        public decimal TotalRefund { get; set; }
        public decimal TotalDestroyed { get; set; }
        public decimal TotalPOS { get; set; }
        public decimal TotalCheque { get; set; }
        public decimal TotalDeposit { get; set; }
        public decimal TotalWebPayment { get; set; }
        public decimal TotalEvacuated { get; set; }
        public string Customer { get; set; }
        public int OrderQuantity { get; set; }
        public int ReorderLevel { get; set; }
        public int SalesCount { get; set; }
        public int DispenseCount { get; set; }
        public int TotalReceipts { get; set; }
        public decimal SalesValue { get; set; }
        public decimal DispenseValue { get; set; }
        public decimal TotalValue { get; set; }
        public string Outlet { get; set; }
        public int PresaleCount { get; set; }
        public decimal PresaleValue { get; set; }
        public decimal PostingValue { get; set; }
        public int PostingCount { get; set; }
        public decimal CheckValue { get; set; }
        public int CheckCount { get; set; }
        public int DebitCount { get; set; }

        public string DisengagedDescription { get; set; }
        public decimal PremiumAllowance { get; set; }
        public decimal Pension { get; set; }
        public decimal Tax { get; set; }
        public decimal TaxableAllowance { get; set; }
        public decimal PayeeNet { get; set; }
        public string Marital { get; set; }
        public int Age { get; set; }
        public string Genotype { get; set; }
        public string BloodGroup { get; set; }

        public decimal CashPayment { get; set; }
        public decimal CardPayment { get; set; }
        public decimal ChequePayment { get; set; }
        public decimal CreditPayment { get; set; }
        public decimal BankDeposit { get; set; }
        public decimal BankTransfer { get; set; }
        public decimal WebPayment { get; set; }
        public decimal Profit { get; set; }
        /// <summary>
        /// Image bytes; these stay null until assigned, so readers of the row must allow for a
        /// missing image.
        /// </summary>
        public byte[] BarcodeImage { get; set; }
        public byte[] Logo { get; set; }
        public string Type { get; set; }
        public string StockType { get; set; }
        public string Rejection { get; set; }

        /// <summary>
        /// TimeIn and TimeOut are plain values and Duration is a separate string, so nothing here
        /// computes Duration from the two times.
        /// </summary>
        public DateTime TimeIn { get; set; }
        public DateTime TimeOut { get; set; }
        public string Duration { get; set; }

        /// <summary>
        /// Text counterparts of the sales, cost, credit, debit and balance figures; they are set
        /// separately and are not kept in step with the decimal properties.
        /// </summary>
        public string SalesString { get; set; }
        public string CostString { get; set; }
        public string CreditString { get; set; }
        public string DebitString { get; set; }
        public string BalanceString { get; set; }

        public decimal StockValue { get; set; }
        public decimal ProjectedValue { get; set; }
        public decimal EstimatedProfit { get; set; }

        public bool Edited { get; set; }
        public string Unit { get; set; }
        public string OriginatingOutlet { get; set; }
        public string DestinationOutlet { get; set; }
        public string StockDescription { get; set; }

        public string Range { get; set; }
        public string Value { get; set; }
        public string LabNo { get; set; }
        public string Sample { get; set; }
        public string Request { get; set; }
        public string Batch { get; set; }
        public decimal CostPrice { get; set; }
        public decimal SellingPrice { get; set; }

        public string CollectedBy { get; set; }
        public string CollectedFrom { get; set; }

        public DateTime EnteredOn { get; set; }
        public string EnteredBy { get; set; }
        public bool ShowExpenses { get; set; }
        public bool ShowPayment { get; set; }
        public string Details { get; set; }

        public DateTime CheckIn { get; set; }
        public DateTime CheckOut { get; set; }
        public string RoomCode { get; set; }
        public string Room { get; set; }
        public string RoomType { get; set; }

        //PAYROLL
        public decimal TotalAllowance { get; set; }
        public decimal BasicAllowance { get; set; }
        public decimal OtherAllowance { get; set; }
        public decimal Payee { get; set; }
        public decimal OtherDeductions { get; set; }
        public decimal TotalDeduction { get; set; }

        //MOBILE MONEY
        public string Reference { get; set; }
        public decimal TransactionAmount { get; set; }
        public decimal TransactionCash { get; set; }
        /// <summary>
        /// MarkUpA, MarkUpB and MarkUp are independent; MarkUp is not computed from the other two.
        /// </summary>
        public decimal MarkUpA { get; set; }
        public decimal MarkUpB { get; set; }
        public decimal MarkUp { get; set; }
        public decimal LastCost { get; set; }
        public int PickCount { get; set; }
        public decimal PickValue { get; set; }
        public decimal DebitValue { get; set; }
        public int CreditCount { get; set; }
        public decimal CreditValue { get; set; }
        public int AdjustCount { get; set; }
        public decimal AdjustValue { get; set; }
        public int MealCount { get; set; }
        public decimal MealValue { get; set; }
        public int MealServedCount { get; set; }
        public decimal MealServedValue { get; set; }
        public int MealPackedCount { get; set; }
        public decimal MealPackedValue { get; set; }

        public DateTime StartDate { get; set; }
        public string HasVitals { get; set; }
        public string Doctor { get; set; }
        public int CurrentAge { get; set; }
        
        /// <summary>
        /// EndDate is nullable while StartDate is not, so a missing end is held as null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? EndDate { get; set; }
        public string DeliveryAddress { get; set; }
        public double CountedStock { get; set; }
        public decimal GrossA { get; set; }
        public decimal GrossB { get; set; }
        public decimal DiscountA { get; set; }
        public decimal DiscountB { get; set; }
        public decimal NetA { get; set; }
        public decimal NetB { get; set; }
        public decimal ProfitA { get; set; }
        public decimal ProfitB { get; set; }

        public string Destination { get; set; }
        public double Distance { get; set; }
        public TimeSpan EstimatedTime { get; set; }
        public string PickUp { get; set; }

        /// <summary>
        /// EstimatedTime always holds a value, while ActualTime may be null until one is recorded.
        /// </summary>
        public TimeSpan? ActualTime { get; set; }
        public int Odometer { get; set; }

        public decimal OldPrice { get; set; }
        public decimal NewPrice { get; set; }
        public string Remarks { get; set; }

        public string AgreedPriceString { get; set; }

        public string TaxRate { get; set; }
        public string TaxDetails { get; set; }

        /// <summary>
        /// IsTotal lets a row mark itself as a summary among detail rows; it defaults to false.
        /// </summary>
        public bool IsTotal { get; set; }

        public int TransactionCount { get; set; }
        public int CouponCount { get; set; }
    }

    /// <summary>
    /// Balance is a decimal amount while Points is a double, so the two use different arithmetic
    /// and rounding.
    /// </summary>
    public class LoyaltySummary
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal Balance { get; set; }
        public double Points { get; set; }
    }

    /// <summary>
    /// Common row shape for three ledger sources; each copying constructor maps the same fields and
    /// leaves Count, Status, SoldBy, SoldOn, AuthorizedBy and the JournalId property unset.
    /// </summary>
    public class LedgerItem
    {
        /// <summary>
        /// Parameterless constructor lets callers and object initializers build an item field by
        /// field.
        /// </summary>
        public LedgerItem()
        {

        }

        public LedgerItem(LedgerView item)
        {
            this.AccountId = item.AccountId;
            this.Account = item.Account;

            this.Credit = item.Credit;
            this.Debit = item.Debit;
            // Balance is this single row's Credit minus Debit, not a running total: credit 500 and
            // debit 200 give 300, and a debit-only row of 75 gives -75.
            this.Balance = item.Credit - item.Debit;

            // The source JournalId lands in Id, so after construction Id, not the JournalId
            // property, carries the journal link.
            this.Id = item.JournalId;
            this.Description = item.Remarks;
            this.Receipt = item.ReceiptNo;
            this.Date = item.Date;

            this.EnteredOn = item.EnteredOn;
            this.EnteredBy = item.EnteredBy;
        }

        /// <summary>
        /// Same mapping as the LedgerView constructor, taken from a CashLedger; keeping the two in
        /// step matters if either one changes.
        /// </summary>
        public LedgerItem(CashLedger item)
        {
            this.AccountId = item.AccountId;
            this.Account = item.Account;

            this.Credit = item.Credit;
            this.Debit = item.Debit;
            this.Balance = item.Credit - item.Debit;

            this.Id = item.JournalId;
            this.Description = item.Remarks;
            this.Receipt = item.ReceiptNo;
            this.Date = item.Date;

            this.EnteredOn = item.EnteredOn;
            this.EnteredBy = item.EnteredBy;
        }

        public LedgerItem(TransactorLedger item)
        {
            // Here the transactor takes the account slot: TransactorId becomes AccountId and
            // Transactor becomes Account, so these fields alone do not reveal which source built
            // the item.
            this.AccountId = item.TransactorId;
            this.Account = item.Transactor;

            this.Credit = item.Credit;
            this.Debit = item.Debit;
            this.Balance = item.Credit - item.Debit;

            this.Id = item.JournalId;
            this.Description = item.Remarks;
            this.Receipt = item.ReceiptNo;
            this.Date = item.Date;

            this.EnteredOn = item.EnteredOn;
            this.EnteredBy = item.EnteredBy;
        }

        public int AccountId { get; set; }
        public string Account { get; set; }
        public int? Id { get; set; }
        public string Description { get; set; }
        public decimal Credit { get; set; }
        public decimal Debit { get; set; }
        public decimal Balance { get; set; }
        public string Receipt { get; set; }
        /// <summary>
        /// Count is never set by the constructors and stays 0 unless assigned.
        /// </summary>
        public int Count { get; set; }
        public DateTime Date { get; set; }
        public DateTime EnteredOn { get; set; }
        public string EnteredBy { get; set; }

        public string Status { get; set; }
        public string SoldBy { get; set; }
        /// <summary>
        /// SoldOn is nullable, so an item without a sale date stays null rather than
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? SoldOn { get; set; }

        public string AuthorizedBy { get; set; }

        public int? JournalId { get; set; }
    }

    /// <summary>
    /// Balance is stored as given; StockIn and StockOut are not applied to it here. Quantities are
    /// double and money is decimal, so mixing the two needs an explicit cast.
    /// </summary>
    public class TrackerItem
    {
        public int StockId { get; set; }
        public DateTime Date { get; set; }
        public string Store { get; set; }
        public string Product { get; set; }
        public string Description { get; set; }
        public double StockIn { get; set; }
        public double StockOut { get; set; }
        public double Balance { get; set; }
        public decimal UnitCost { get; set; }
        public decimal UnitPrice { get; set; }
        public string Invoice { get; set; }
        public string Staff { get; set; }
        public int TypeId { get; set; }
    }

    /// <summary>
    /// TotalMargin is stored independently, not derived from TotalSales minus TotalCost.
    /// </summary>
    public class ProductRankingItem
    {
        public string Product { get; set; }
        public string Category { get; set; }
        public string Manufacturer { get; set; }
        /// <summary>
        /// Quantity is an int here while ReportData and TrackerItem use double, so fractional
        /// quantities cannot be stored in a ranking item.
        /// </summary>
        public int Quantity { get; set; }
        public decimal TotalCost { get; set; }
        public decimal TotalSales { get; set; }
        public decimal TotalMargin { get; set; }
    }

    /// <summary>
    /// Ten separate string slots, Code1 through Code9 and then Code0; there is no indexer, so each
    /// is read or written by name.
    /// </summary>
    public class LoyaltyCodeData
    {
        public string Code1 { get; set; }
        public string Code2 { get; set; }
        public string Code3 { get; set; }
        public string Code4 { get; set; }
        public string Code5 { get; set; }
        public string Code6 { get; set; }
        public string Code7 { get; set; }
        public string Code8 { get; set; }
        public string Code9 { get; set; }
        public string Code0 { get; set; }
    }

    /// <summary>
    /// Quantity is a float, unlike the double and int quantities elsewhere in this file, so values
    /// copied in from a double need an explicit cast and may lose precision.
    /// </summary>
    public class BarcodeData
    {
        public byte[] Data { get; set; }
        public decimal Price { get; set; }
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string Email { get; set; }
        public string Product { get; set; }
        public float Quantity { get; set; }
        public string Dosage { get; set; }
    }

    /// <summary>
    /// Barcode holds image bytes beside the Code text and Amount; nothing here links or validates
    /// the two.
    /// </summary>
    public class PresaleData
    {
        public string CompanyName { get; set; }
        public string CustomerName { get; set; }
        public string Code { get; set; }
        public decimal Amount { get; set; }
        public byte[] Barcode { get; set; }
    }

    /// <summary>
    /// TotalAmount and TransactionCount are stored apart from Journals, so they are not
    /// recalculated when the journal list changes.
    /// </summary>
    public class CustomerRank
    {
        public DateTime Date { get; set; }
        public string FullName { get; set; }
        public string MobileNo { get; set; }
        public string EmailAddress { get; set; }
        public IEnumerable<Ledger> Journals { get; set; }
        public decimal TotalAmount { get; set; }
        public int TransactionCount { get; set; }

        public decimal AverageAmount
        {
            get
            {
                // Decimal division: a total of 1,200 over 8 transactions gives 150; when
                // TransactionCount is 0 the division throws DivideByZeroException rather than
                // returning zero.
                return this.TotalAmount / this.TransactionCount;
            }
        }
    }

    public class StockData
    {
        /// <summary>
        /// Only StoreId and Description are set at construction; Stocks, Customers and Users remain
        /// null until assigned, so callers must set them before enumerating.
        /// </summary>
        public StockData(int storeId, string description)
        {
            this.StoreId = storeId;
            this.Description = description;
        }

        public int StoreId { get; set; }
        public string Description { get; set; }
        public List<Stock> Stocks { get; set; }
        public List<Customer> Customers { get; set; }
        public List<User> Users { get; set; }
    }

    /// <summary>
    /// Price entry keyed by PriceId with ProductId and ProfileId; RetailPrice, BulkPrice, Markup,
    /// MockUpPrice and Price are stored side by side, and none is derived from another here.
    /// </summary>
    public class PriceItem
    {
        public int PriceId { get; set; }
        public int ProductId { get; set; }
        public int ProfileId { get; set; }
        public PriceTypes Type { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public decimal RetailPrice { get; set; }
        public decimal BulkPrice { get; set; }
        public decimal Markup { get; set; }
        public decimal MockUpPrice { get; set; }
        public decimal Price { get; set; }

        /// <summary>
        /// Turns Type into a display label; only the Other case draws on Description.
        /// </summary>
        public string TypeDescription
        {
            get
            {
                switch (this.Type)
                {
                    case PriceTypes.CostPrice:
                        return "Cost Price";
                    case PriceTypes.Bulk:
                        return "Bulk Price";
                    case PriceTypes.Wholesale:
                        return "Wholesale Price";
                    // Other builds the label from Description, so "Staff" gives "Staff Price", and
                    // a null Description yields " Price" because string.Format writes null as
                    // empty.
                    case PriceTypes.Other:
                        return string.Format("{0} Price", Description);
                    // Default catches every remaining member and any integer cast to PriceTypes
                    // outside its defined members, so the label is never null.
                    default:
                        return "Retail Price";
                }
            }
        }
    }
}
