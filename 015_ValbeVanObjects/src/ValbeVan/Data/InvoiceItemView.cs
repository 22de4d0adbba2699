/*
 * Record for one invoice line during counting and picking. It uses the same pricing fallbacks and
 * Counted-based flags as InvoiceItemUnit, but stores a nullable box and batch number and adds
 * picking quantities. Update records a count and its box together.
 */
namespace ValbeVan.Data
{
    using ValbeVan.Common;
    using System;

    public sealed class InvoiceItemView
    {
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
        public string ItemDescription
        {
            get
            {
                try
                {
                    // Wholesale lines add " WS " and the wholesale description after the product
                    // description.
                    return IsWholesale ? $"{ProductDescription} WS {WholesaleDescription}" : ProductDescription;
                }
                catch (Exception)
                {
                    return string.Empty;
                }
            }
        }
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
        public string CountedString
        {
            get
            {
                // Shows "-" until a count is recorded.
                return Counted.HasValue ? Counted.ToString() : "-";
            }
        }
        public decimal FinalPrice
        {
            // A DealPrice of zero or less counts as no deal, so Price is used.
            get { return DealPrice > 0 ? DealPrice : Price; }
        }
        public decimal Amount { get; set; }
        public decimal DealAmount { get; set; }
        public string Unit { get; set; }
        public decimal TotalTax { get; set; }
        public decimal TotalDealTax { get; set; }

        private decimal bulkPrice;
        public decimal BulkPrice
        {
            // A stored bulk price of zero or less falls back to Price.
            get { return bulkPrice > 0 ? bulkPrice : Price; }
            set { bulkPrice = value; }
        }
        public decimal BulkAmount
        {
            // With a bulk price of 8 and a Quantity of 2.5, the result is 20.
            get { return Quantity * BulkPrice; }
        }
        public bool IsChecked
        {
            // False when Counted is null or zero.
            get { return Counted > decimal.Zero; }
        }
        public bool IsComplete
        {
            // Stays false while Counted is null, even when Quantity is zero.
            get { return Counted == Quantity; }
        }
        public bool IsCounted
        {
            get { return Counted != null; }
        }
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
        public string Box
        {
            // Gives "Box 7" when BoxId is 7 and "--" when no box is set.
            get { return BoxId.HasValue ? $"Box {BoxId}" : "--"; }
        }
        /// <summary>
        /// Sets the count and the box in one call. Passing a null boxId clears the box, which Box
        /// then shows as "--".
        /// </summary>
        public void Update(decimal count, int? boxId)
        {
            Counted = count;
            BoxId = boxId;
        }
        public int? BoxId { get; set; }
        public int? BatchNo { get; set; }
    }
}
