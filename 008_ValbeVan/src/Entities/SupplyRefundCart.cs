/*
 * Collects products to be returned to a supplier, then turns them into Refund stock-out records
 * through GetStocks. Lines are found by Key, which is the product id as text, so each product
 * appears at most once when added through AddItem. Quantity changes have limits: IncreaseQty stops
 * at a limit the caller passes in, and DecreaseQty stops at 1. SimpleSupplyRefundCart gives a
 * reduced copy with only product, quantity and price.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Entities
{
    public class SupplyRefundCart
    {
        public SupplyRefundCart()
        {
            Items = new List<SupplyRefundCartItem>();
        }
        public List<SupplyRefundCartItem> Items { get; set; }
        public decimal Total => Items.Sum(x => x.Amount);
        /// <summary>
        /// True when any line asks for more than its store holds.
        /// </summary>
        public bool NeedsTransfer => Items.Any(x => x.NeedsTransfer);
        public Store Store { get; set; }
        public SupplierView Supplier { get; set; }
        public SimpleSupplyRefundCart SimpleSupplyRefundCart
        {
            get
            {
                // A null Items list gives an empty copy instead of throwing.
                return new SimpleSupplyRefundCart
                {
                    Items = Items?.Select(x => x.SimpleSupplyRefundCartItem).ToList() ?? new List<SimpleSupplyRefundCartItem>()
                };
            }
        }

        /// <summary>
        /// A product already in the cart has its price, quantity and remarks replaced, not added
        /// to, and its StoreId and Index stay as they were. A new line is added as given. Index
        /// numbers are set only by Reindex, which runs after removals.
        /// </summary>
        public void AddItem(SupplyRefundCartItem model)
        {
            try
            {
                if (Items.Any(x => x.ProductId == model.ProductId))
                {
                    SupplyRefundCartItem existing = Items.First(x => x.ProductId == model.ProductId);
                    existing.Price = model.Price;
                    existing.Quantity = model.Quantity;
                    existing.Remarks = model.Remarks;
                }
                else
                {
                    Items.Add(model);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public void IncreaseQty(string key, double availableQty)
        {
            if (Items.Any(x => x.Key == key))
            {
                SupplyRefundCartItem model = Items.First(x => x.Key == key);
                // The step is taken only if it fits: quantity 4 with 5 available becomes 5, but at
                // 5 it stays 5. An unknown key does nothing.
                if (model.Quantity + 1 <= availableQty)
                {
                    model.Quantity++;
                }
            }
        }
        public void DecreaseQty(string key)
        {
            if (Items.Any(x => x.Key == key))
            {
                SupplyRefundCartItem model = Items.First(x => x.Key == key);
                // Quantity never goes below 1 here: 2 becomes 1, 1 stays 1, and 1.5 stays 1.5
                // because 0.5 is under the floor.
                if (model.Quantity - 1 >= 1)
                {
                    model.Quantity--;
                }
            }
        }
        /// <summary>
        /// An index outside the list throws ArgumentOutOfRangeException.
        /// </summary>
        public void RemoveItem(int index)
        {
            Items.RemoveAt(index);
            Reindex();
        }
        public void RemoveItem(string key)
        {
            // First throws InvalidOperationException when no line has the key.
            Items.Remove(Items.First(x => x.Key == key));
            Reindex();
        }
        /// <summary>
        /// Numbers the remaining lines from 1 in list order, so after the second of three lines is
        /// removed the others read 1 and 2.
        /// </summary>
        private void Reindex()
        {
            int index = 1;
            foreach (SupplyRefundCartItem item in Items)
            {
                item.Index = index;
                index++;
            }
        }

        /// <summary>
        /// Builds one Refund stock-out for each line, at that line's own store and price with no
        /// discount, and carries the line's remarks in a SupplyRefund record.
        /// </summary>
        public List<Stock> GetStocks(int staffId, string username, DateTime date)
        {
            return Items.Select(x => new Stock
            {
                StoreId = x.StoreId,
                Price = x.Price,
                StaffId = staffId,
                EnteredBy = username,
                EnteredOn = date,
                ProductId = x.ProductId,
                StockOut = x.Quantity,
                StockIn = 0,
                TypeId = (int)StockTypes.Refund,
                PercentDiscount = 0,
                SupplyRefund = new SupplyRefund
                {
                    Remarks = x.Remarks
                }
            }).ToList();
        }
    }

    public class SupplyRefundCartItem
    {
        public int Index { get; set; }
        public int ProductId { get; set; }
        public string Description { get; set; }
        public double AvailableQuantity { get; set; }
        public double AvailableInStore { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Price 25.50 for 4 units gives 102.00.
        /// </summary>
        public decimal Amount => Price * (decimal)Quantity;
        public int StoreId { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// True when the line asks for more than its own store holds.
        /// </summary>
        public bool NeedsTransfer => Quantity > AvailableInStore;
        public SimpleSupplyRefundCartItem SimpleSupplyRefundCartItem
        {
            get
            {
                return new SimpleSupplyRefundCartItem
                {
                    ProductId = this.ProductId,
                    Quantity = this.Quantity,
                    Price = this.Price
                };
            }
        }
        /// <summary>
        /// Product id as text; every key lookup in the cart relies on it.
        /// </summary>
        public string Key => ProductId.ToString();
        public override string ToString()
        {
            return Description;
        }
    }

    public class SimpleSupplyRefundCart
    {
        public SimpleSupplyRefundCart()
        {
            Items = new List<SimpleSupplyRefundCartItem>();
        }
        public List<SimpleSupplyRefundCartItem> Items { get; set; }
    }

    public class SimpleSupplyRefundCartItem
    {
        public int ProductId { get; set; }
        public decimal Price { get; set; }
        public double Quantity { get; set; }
    }
}
