/*
 * Holds one invoice line as a flat record. The persisted properties carry invoice, customer, item,
 * price, tax, stock and location values with no validation. The computed properties derive display
 * text, the effective price, bulk totals and count status from them on every read. Only the bulk
 * price override is stored on its own. ToString returns Description, which may be null.
 */
using ValbeVan.Common.Enums;
using System;

namespace ValbeVan.Common.Desktop.Data
{
    public sealed class InvoiceItemUnit
    {
        #region Persisted
        public int Id { get; set; }

        public string SalesItemType { get; set; }

        public SalesItemType SalesItemTypeId { get; set; }

        public int InvoiceId { get; set; }

        public string InvoiceNo { get; set; }

        public int CustomerId { get; set; }

        public string Customer { get; set; }

        public string Transactor { get; set; }

        public int StatusId { get; set; }

        public string ProductDescription { get; set; }

        public string WholesaleDescription { get; set; }

        public int SalesItemId { get; set; }

        public string Code { get; set; }

        public string Description { get; set; }

        public int WholesaleId { get; set; }

        public decimal RetailCost { get; set; }

        public decimal RetailPrice { get; set; }

        public int WSThreshold { get; set; }

        public int PriceId { get; set; }

        public string PackDescription { get; set; }

        public string UnitDescription { get; set; }

        public int Threshold { get; set; }

        public decimal Quantity { get; set; }

        public decimal UnitStock { get; set; }

        public decimal PackQuantity { get; set; }

        public decimal UnitQuantity { get; set; }

        public string Stock { get; set; }

        public decimal Price { get; set; }

        public decimal DealPrice { get; set; }

        public decimal Amount { get; set; }

        public decimal DealAmount { get; set; }

        public decimal TotalTax { get; set; }

        public decimal TotalDealTax { get; set; }

        public decimal? Counted { get; set; }

        public string Unit { get; set; }

        public decimal Markup { get; set; }

        public int ProfileId { get; set; }

        public int PrintCount { get; set; }

        public string EnteredBy { get; set; }

        public DateTime EnteredOn { get; set; }

        public bool IsWholesale { get; set; }

        public int BoxId { get; set; }

        public int BatchNo { get; set; }

        public int? ShopLocationId { get; set; }
        public string ShopLocation { get; set; }

        public int? WarehouseLocationId { get; set; }
        public string WarehouseLocation { get; set; }

        #endregion

        #region Computed

        /// <summary>
        /// Compares Quantity with its int truncation to choose between zero and two decimals: 3
        /// gives "3" and 2.5 gives "2.50", with the current culture's group separators. A quantity
        /// beyond the int range makes the cast throw OverflowException.
        /// </summary>
        public string QuantityString => Quantity == (int) Quantity ? Quantity.ToString("N0") : Quantity.ToString("N2");


        public string ItemDescription
        {
            get
            {
                try
                {
                    // Wholesale lines join both descriptions around " WS ", so "Rice" and "Bag"
                    // give "Rice WS Bag". Other lines return ProductDescription unchanged, null
                    // included.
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
        /// Any deal price above zero wins. Zero or a negative value falls back to Price, so
        /// DealPrice 0 with Price 150 yields 150.
        /// </summary>
        public decimal FinalPrice => DealPrice > 0 ? DealPrice : Price;

        private decimal bulkPrice;
        public decimal BulkPrice
        {
            get
            {
                // A stored value of zero or less reads back as Price, so assigning 0 removes the
                // override.
                return bulkPrice > 0 ? bulkPrice : Price;
            }
            set { bulkPrice = value; }
        }

        /// <summary>
        /// Quantity 4 with Threshold 12 gives 48.
        /// </summary>
        public decimal StockValue => Quantity * Threshold;

        public decimal BulkAmount => Quantity * BulkPrice;

        /// <summary>
        /// These three differ on a zero count. Counted = 0 makes IsCounted true and IsChecked
        /// false, and IsComplete is true only if Quantity is also 0. A null count makes all three
        /// false.
        /// </summary>
        public bool IsChecked => Counted > 0;

        public bool IsComplete => Counted != null && Counted == Quantity;

        public bool IsCounted => Counted != null;

        #endregion

        public override string ToString()
        {
            return Description;
        }
    }
}
