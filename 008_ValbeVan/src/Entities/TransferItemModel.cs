/*
 * Holds the per-product rows used when building orders, transfers and lay-aways, with their
 * worked-out values. OrderItemModel values stock at the agreed price or else at cost, and compares
 * that with selling-price value. TransferItemModel caps what can be moved at the available stock.
 * LayAwayItem prices a quantity.
 */
using ValbeVan.Common;

namespace ValbeVan.Entities
{
    public class OrderItemModel
    {
        public System.Collections.Generic.List<OrderPackOffering> PackOfferings { get; set; } = new System.Collections.Generic.List<OrderPackOffering>();
        public bool PackPreferenceUnavailable { get; set; }
        public bool PackSelectionSpecified { get; set; }
        public string PackSummary { get; set; }
        public double RecommendedBaseQuantity { get; set; }
        public int? SelectedPriceId { get; set; }
        public OrderItemModel()
        {
        }

        /// <summary>
        /// Copies only the base product fields; AgreedPrice, SelectedPriceId and the pack fields
        /// keep their defaults.
        /// </summary>
        public OrderItemModel(GenerateOrderItem item)
        {
            ProductId = item.ProductId;
            Code = item.Code;
            Description = item.Description;
            Cost = item.CostPrice;
            Price = item.SellingPrice;
            Quantity = item.Quantity;
            Unit = item.Unit;
            LastSupplier = item.LastSupplier;
            AllowFractions = item.AllowFractions;
        }

        public int ProductId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public decimal Cost { get; set; }
        public decimal Price { get; set; }
        public decimal? AgreedPrice { get; set; }
        public string AgreedPriceString { get { return AgreedPrice.HasValue ? AgreedPrice.Value.ToString("N2") : "-"; } }
        /// <summary>
        /// An agreed price, when set, replaces Cost in every value derived below.
        /// </summary>
        public decimal FinalPrice { get { return AgreedPrice.HasValue ? AgreedPrice.Value : Cost; } }
        public double Quantity { get; set; }
        public string Unit { get; set; }
        public string LastSupplier { get; set; }
        public bool AllowFractions { get; set; }
        /// <summary>
        /// Casting the double Quantity to decimal throws OverflowException for NaN, infinity or
        /// very large values. The empty private setters on these computed values throw away
        /// anything assigned to them.
        /// </summary>
        public decimal StockValue { get { return (decimal)Quantity * FinalPrice; } private set { } }
        public decimal Projected { get { return (decimal)Quantity * this.Price; } private set { } }
        /// <summary>
        /// For example, Quantity 10, Cost 4 and Price 6 with no agreed price give StockValue 40,
        /// Projected 60 and Estimated 20.
        /// </summary>
        public decimal Estimated { get { return this.Projected - StockValue; } private set { } }
    }

    public class TransferItemModel
    {
        public int ProductId { get; set; }
        public string Code { get; set; }
        public string Description { get; set; }
        public double Stock { get; set; }
        public double Retain { get; set; }
        public double Available { get; set; }
        public double OutletStock { get; set; }
        public double RequiredRaw { get; set; }
        public double Required { get; set; }
        /// <summary>
        /// Takes the smaller of Available and Required, and 0 when Available is zero or less. So
        /// Available 5 with Required 8 gives 5, Available 9 with Required 8 gives 8, and Available
        /// -2 gives 0.
        /// </summary>
        public double Quantity { get { return Available <= 0 ? 0 : Available < Required ? Available : Required; } private set { } }
        public string Unit { get; set; }
        public bool AllowFractions { get; set; }
        public decimal Price { get; set; }
        public decimal CostPrice { get; set; }
    }

    public class LayAwayItem
    {
        public int ProductId { get; set; }
        public int? WholeSaleId { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Gross is Price times Quantity, so 3.5 units at 2.00 give 7.00.
        /// </summary>
        public decimal Gross { get { return Price * (decimal)Quantity; } }
    }
}
