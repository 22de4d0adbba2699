/*
 * Describes a combo of several products: its own price and quantity alongside its component items,
 * whose cost and price totals roll up into the combo, plus a stock check that flags the combo when
 * any component is short.
 */
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public class ComboModel
    {
        public ComboModel()
        {
            Items = new List<ComboItemModel>();
        }

        public string Description { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        public int StoreId { get; set; }
        public bool IsMeal { get; set; }
        /// <summary>
        /// Sums each item's unit value times its quantity, so these totals do not depend on the
        /// combo's own Price.
        /// </summary>
        public decimal TotalCost => Items.Sum(x => x.TotalCost);
        public decimal TotalPrice => Items.Sum(x => x.TotalPrice);

        public bool HasOutOfStock(NegativeStockType type)
        {
            return Items.Any(x => x.IsOutOfStock(type));
        }
        public List<ComboItemModel> Items { get; set; }
        public int ExistingId { get; set; }

        public double SavedQuantity { get; set; }
    }

    public class ComboItemModel
    {
        public int Id { get; set; }
        public int ProductId { get; set; }
        public string Description { get; set; }
        public decimal Cost { get; set; }
        public decimal Price { get; set; }
        public decimal TotalCost => Cost * (decimal)Quantity;
        public decimal TotalPrice => Price * (decimal)Quantity;
        public double AvailableQuantity { get; set; }
        public double TotalAvailableQuantity { get; set; }
        public double Quantity { get; set; }
        public decimal Total => Price * (decimal)Quantity;
        public bool AllowFractions { get; set; }
        public string Unit { get; set; }

        public bool IsOutOfStock(NegativeStockType type)
        {
            // The stock type picks which availability to compare with: for Quantity 3,
            // AvailableQuantity 2 and TotalAvailableQuantity 5, OutletBranches tests 3 > 5 and
            // gives false, while any other type tests 3 > 2 and gives true.
            return Quantity > (type == NegativeStockType.OutletBranches ? TotalAvailableQuantity : AvailableQuantity);
        }
    }
}
