using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OrderItems")]
    public class OrderItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OrderItemId { get; set; }

        [Column]
        public decimal? AgreedPrice { get; set; }

        /// <summary>
        /// Formats the price with two decimals and group separators in the current culture, or "-"
        /// when no price is set. For example, 1234.5 becomes "1,234.50".
        /// </summary>
        public string AgreedPriceString => AgreedPrice.HasValue ? AgreedPrice.Value.ToString("N2") : "-";

        [Column]
        public int OrderId { get; set; }

        // Stocks.GenerateOrder gives an unsaved item its product's description; a saved one reads its product's.
        private string _ProductDescription;
        /// <summary>
        /// A set value takes precedence. Otherwise the getter reads the loaded product's
        /// description, and yields null when there is no product either.
        /// </summary>
        public string ProductDescription { get => _ProductDescription ?? Product?.Description; set => _ProductDescription = value; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        private EntityRef<Order> _Order;
        [Association(Storage = "_Order", ThisKey = "OrderId", OtherKey = "OrderId", IsForeignKey = true)]
        public Order Order { get => _Order.Entity; set { _Order.Entity = value; if (value != null) OrderId = value.OrderId; } }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                // HasLoadedOrAssignedValue separates a null that was actually assigned from a
                // reference not yet loaded. Without it, assigning null to an unloaded reference
                // would be skipped.
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                // The reference is cleared before the old product's OrderItems drops this item. If
                // that removal assigns Product back to null, it then hits the early return instead
                // of recursing.
                _Product.Entity = null;
                previous?.OrderItems.Remove(this);
                _Product.Entity = value;
                value?.OrderItems.Add(this);
                // A null product resets ProductId to 0.
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
