/*
 * Holds a compact copy of a cart for layaway storage: customer details, price profile, and lists
 * of items and free items. Each item is a SimpleCartItem with only the fields needed to rebuild a
 * cart line. Both lists start empty rather than null when built through the constructor.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using System.Collections.Generic;

namespace ValbeVan.Entities
{
    public class SimpleCart : ILayawayData
    {
        public SimpleCart()
        {
            Items = new List<SimpleCartItem>();
            FreeItems = new List<SimpleCartItem>();
        }
        public int LayawayId { get; set; }
        public int InvoiceId { get; set; }
        public string CustomerName { get; set; } = "";
        public int PriceProfileId { get; set; }
        public int CustomerId { get; set; }
        public List<SimpleCartItem> Items { get; set; }
        public List<SimpleCartItem> FreeItems { get; set; }
    }

    public class SimpleCartItem
    {
        public int ProductId { get; set; }
        public int WholeSaleId { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public decimal Price { get; set; }
        public short TypeId { get; set; }
        public bool PriceAdjusted { get; set; }
        public string ComboString { get; set; }
        public decimal PercentDiscount { get; set; }

        /// <summary>
        /// Follows the same pattern as CartItem.ComboItems: each read parses ComboString into a new
        /// list, so edits count only once assigned back.
        /// </summary>
        public List<ComboItemModel> ComboItems
        {
            get
            {
                if (!string.IsNullOrEmpty(ComboString))
                    return Shared.StringToCombo(ComboString);

                return new List<ComboItemModel>();
            }
            set => ComboString = Shared.ComboToString(value);
        }

        /// <summary>
        /// SalesItemType and CartItemType are two readings of the same TypeId number, so setting
        /// either one changes the other.
        /// </summary>
        public SalesItemType SalesItemType
        {
            get => (SalesItemType)TypeId;
            set => TypeId = (short)value;
        }

        public CartItemType CartItemType
        {
            get => (CartItemType)TypeId;
            set => TypeId = (short)value;
        }
    }
}
