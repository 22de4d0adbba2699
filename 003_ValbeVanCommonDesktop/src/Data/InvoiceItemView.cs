/*
 * Holds one invoice line for viewing and counting. Plain settable properties carry invoice,
 * customer, item, price, tax, stock, pick and location values. Computed properties derive the
 * shown description, effective price, bulk amount, count status and box label on each read. Update
 * writes the count and the box together, though both properties can also be set one at a time.
 */
using ValbeVan.Common.Enums;
using System;

namespace ValbeVan.Common.Desktop.Data
{
    public sealed class InvoiceItemView
    {
        #region Persisted

        public int Id { get; set; }

        public int InvoiceId { get; set; }

        public string InvoiceNo { get; set; }

        public int CustomerId { get; set; }

        public string Customer { get; set; }

        public string Transactor { get; set; }

        public int StatusId { get; set; }

        public decimal Quantity { get; set; }

        public int SalesItemId { get; set; }

        public string SalesItemUId { get; set; }

        public SalesItemType SalesItemTypeId { get; set; }

        public string SalesItemType { get; set; }

        public string ProductDescription { get; set; }

        public string WholesaleDescription { get; set; }

        public int WholeSaleId { get; set; }

        public decimal RetailCost { get; set; }

        public decimal RetailPrice { get; set; }

        public decimal Threshold { get; set; }

        public decimal Stock { get; set; }

        public bool AllowFractions { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public decimal Price { get; set; }

        public decimal DealPrice { get; set; }

        public decimal Amount { get; set; }

        public decimal DealAmount { get; set; }

        public string Unit { get; set; }

        public decimal TotalTax { get; set; }

        public decimal TotalDealTax { get; set; }

        public decimal? Counted { get; set; }

        public int CounterId { get; set; }

        public decimal Picked { get; set; }

        public decimal PickedStock { get; set; }

        public bool PickComplete { get; set; }

        public decimal Markup { get; set; }

        public string EnteredBy { get; set; }

        public DateTime EnteredOn { get; set; }

        public int ProfileId { get; set; }

        public int PrintCount { get; set; }

        public bool IsWholesale { get; set; }

        public bool Taxable { get; set; }

        public int? BoxId { get; set; }

        public int? BatchNo { get; set; }

        public int? ShopLocationId { get; set; }
        public string ShopLocation { get; set; }

        public int? WarehouseLocationId { get; set; }
        public string WarehouseLocation { get; set; }

        public int? CurrentLocationId { get; set; }
        public string CurrentLocation { get; set; }

        #endregion

        #region Computed

        public string ItemDescription
        {
            get
            {
                try
                {
                    // Wholesale lines read "<product> WS <wholesale>"; all other lines read just
                    // ProductDescription.
                    return IsWholesale ? $"{ProductDescription} WS {WholesaleDescription}" : ProductDescription;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }

        public string CountedString => Counted.HasValue ? Counted.ToString() : "-";

        /// <summary>
        /// A deal price applies only when it is above zero, so DealPrice 0 and Price 80 give 80.
        /// </summary>
        public decimal FinalPrice => DealPrice > 0 ? DealPrice : Price;

        private decimal bulkPrice;

        public decimal BulkPrice
        {
            get { 
                // Values of zero or less fall back to Price, so BulkAmount for Quantity 3 with no
                // override is 3 × Price.
                return bulkPrice > 0 ? bulkPrice : Price;
                 }
            set { bulkPrice = value; }
        }

        public decimal BulkAmount => Quantity * BulkPrice;

        public bool IsChecked => Counted > 0;

        /// <summary>
        /// Decimal equality ignores trailing zeros, so a count of 2.0 completes a quantity of 2. A
        /// count of 0 is counted but not checked.
        /// </summary>
        public bool IsComplete => Counted != null && Counted == Quantity;

        public bool IsCounted => Counted != null;

        /// <summary>
        /// BoxId 7 reads "Box 7"; a null BoxId reads "--".
        /// </summary>
        public string Box => BoxId.HasValue ? $"Box {BoxId}" : "--";

        #endregion

        /// <summary>
        /// Sets the count and the box in one call, so IsCounted is always true afterwards. Passing
        /// a null boxId clears any earlier box.
        /// </summary>
        public void Update(decimal count, int? boxId)
        {
            Counted = count;
            BoxId = boxId;
        }
    }
}
