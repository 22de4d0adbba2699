/*
 * Record for an invoice line counted in units, with computed display and pricing properties on top
 * of stored fields. FinalPrice uses DealPrice and BulkPrice uses a stored bulk price, each only
 * when that value is positive, and otherwise both return Price. Counting state lives in the
 * nullable Counted, and the checked, complete and counted flags and a display string all derive
 * from it.
 */
namespace ValbeVan.Data
{
    using ValbeVan.Common;
    using System;

    public sealed class InvoiceItemUnit
    {
        public int Id { get; set; }
        public string SalesItemType { get; set; }
        public SalesItemType SalesItemTypeId { get; set; }
        public int InvoiceId { get; set; }
        public string InvoiceNo { get; set; }
        public int CustomerId { get; set; }
        public string Customer { get; set; }
        public string Transactor { get; set; }
        public int StatusId { get; set; }
        public string QuantityString
        {
            get
            {
                // Whole quantities print with no decimals and others with two, so 3 gives "3" and
                // 2.5 gives "2.50", with culture-dependent group separators such as "1,234".
                return Quantity != (int)Quantity ? Quantity.ToString("N2") : Quantity.ToString("N0");
            }
        }
        public string ProductDescription { get; set; }
        public string WholesaleDescription { get; set; }
        public string ItemDescription
        {
            get
            {
                try
                {
                    // Wholesale lines add " WS " and the wholesale description, so "Soap" with
                    // "Carton" gives "Soap WS Carton".
                    return IsWholesale ? $"{ProductDescription} WS {WholesaleDescription}" : ProductDescription;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
        public int SalesItemId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public int WholesaleId { get; set; }
        public decimal RetailCost { get; set; }
        public decimal RetailPrice { get; set; }
        public int WSThreshold { get; set; }
        public string CountedString
        {
            get
            {
                // Shows "-" until a count is recorded, and a recorded count of zero shows as "0".
                return Counted.HasValue ? Counted.ToString() : "-";
            }
        }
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
        public decimal FinalPrice
        {
            // A DealPrice of zero or less counts as no deal.
            get { return DealPrice > 0 ? DealPrice : Price; }
        }
        public decimal Amount { get; set; }
        public decimal DealAmount { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalDealTax { get; set; }

        private decimal bulkPrice;
        /// <summary>
        /// A stored value of zero or less counts as unset, and the getter then returns Price.
        /// </summary>
        public decimal BulkPrice
        {
            get { return bulkPrice > 0 ? bulkPrice : Price; }
            set { bulkPrice = value; }
        }
        /// <summary>
        /// Quantity times the integer Threshold, so a Quantity of 4 and a Threshold of 12 give 48.
        /// </summary>
        public decimal StockValue
        {
            get
            { return (Quantity * Threshold); }
        }

        public decimal BulkAmount
        {
            // With no bulk price set, a Quantity of 3 and a Price of 10 give 30.
            get { return Quantity * BulkPrice; }
        }
        public bool IsChecked
        {
            // False while Counted is null, because a lifted comparison with null is false, and
            // also false when the count is zero.
            get { return Counted > decimal.Zero; }
        }
        public bool IsComplete
        {
            // False while Counted is null. True only when the count equals Quantity, for example 5
            // of 5.
            get { return Counted == Quantity; }
        }
        public bool IsCounted
        {
            get { return Counted != null; }
        }
        public decimal? Counted { get; set; }
        public string Unit { get; set; }
        public decimal Markup { get; set; }
        public string EnteredBy { get; set; }
        public DateTime EnteredOn { get; set; }
        public int ProfileId { get; set; }
        public int PrintCount { get; set; }
        public bool IsWholesale { get; set; }
        public int BoxId { get; set; }
        public int BatchNo { get; set; }
        public override string ToString()
        {
            return Description;
        }
    }


}
