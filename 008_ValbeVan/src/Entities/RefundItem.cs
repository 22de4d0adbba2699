/*
 * Maps one refunded line in dbo.RefundItems: product, stock line, quantities, prices, discount and
 * tax, under a Refund. Each of its three references (Product, Refund, Stock) keeps the matching
 * foreign key and the other side's RefundItems collection in step. RefundedOrPending reads the
 * loaded Refund's status.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RefundItems")]
    public class RefundItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ItemId { get; set; }

        [Column]
        public string Description { get; set; }

        public override string ToString() => Description;

        [Column]
        public decimal Discount { get; set; }

        [Column]
        public double DisplayQuantity { get; set; }

        [Column]
        public decimal Gross { get; set; }

        [Column]
        public decimal Net { get; set; }

        [Column]
        public decimal PercentageDiscount { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public int RefundId { get; set; }

        // The quantity the line takes off its sale line's refundable quantity: all of it unless the refund was rejected.
        public double RefundedOrPending => Refund.StatusId == (int)global::ValbeVan.Common.Enums.RefundStatus.Rejected ? 0 : Quantity;

        [Column]
        public int StockId { get; set; }

        [Column]
        public decimal Tax { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                // A repeated assignment of the same product returns here, so the item is not
                // removed from and re-added to Product.RefundItems.
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.RefundItems.Remove(this);
                _Product.Entity = value;
                value?.RefundItems.Add(this);
                // A null product sets ProductId to 0.
                ProductId = value?.ProductId ?? default(int);
            }
        }

        private EntityRef<Refund> _Refund;
        [Association(Storage = "_Refund", ThisKey = "RefundId", OtherKey = "RefundId", IsForeignKey = true)]
        public Refund Refund
        {
            get => _Refund.Entity;
            set
            {
                var previous = _Refund.Entity;
                // Returns when the refund is unchanged. This check also ends the calls that
                // Refund.RefundItems makes back into this setter on Add and Remove.
                if (previous == value && _Refund.HasLoadedOrAssignedValue) return;
                // Cleared first, so when previous.RefundItems.Remove calls back with null, the
                // setter already sees null and returns.
                _Refund.Entity = null;
                previous?.RefundItems.Remove(this);
                _Refund.Entity = value;
                value?.RefundItems.Add(this);
                // A Refund's RefundId is database-generated and stays 0 until the row is inserted.
                // RefundId is therefore 0 here for an unsaved refund as well as for null.
                RefundId = value?.RefundId ?? default(int);
            }
        }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock
        {
            get => _Stock.Entity;
            set
            {
                var previous = _Stock.Entity;
                // Same guard as for Product and Refund: setting the current stock line again does
                // nothing.
                if (previous == value && _Stock.HasLoadedOrAssignedValue) return;
                _Stock.Entity = null;
                previous?.RefundItems.Remove(this);
                _Stock.Entity = value;
                value?.RefundItems.Add(this);
                // A null stock line sets StockId to 0.
                StockId = value?.StockId ?? default(int);
            }
        }
    }
}
