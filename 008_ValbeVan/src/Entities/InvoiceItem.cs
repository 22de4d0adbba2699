/*
 * Maps dbo.InvoiceItems, one product line of an invoice with quantity, deal price, stock value,
 * batch and cart item type. The Invoice setter moves the line between invoices' InvoiceItems sets
 * and copies the invoice's key into InvoiceId. Invoice's own set handlers call this setter, so
 * both sides stay matched whichever one code changes.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.InvoiceItems")]
    public class InvoiceItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ItemId { get; set; }

        [Column]
        public int BatchNo { get; set; }

        [Column]
        public int? BoxId { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.CartItemType CartItemType { get; set; }

        [Column]
        public decimal DealPrice { get; set; }

        [Column]
        public int InvoiceId { get; set; }

        [Column]
        public bool IsWholeSale { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public double StockValue { get; set; }

        [Column]
        public int? WholeSaleId { get; set; }

        private EntityRef<Invoice> _Invoice;
        [Association(Storage = "_Invoice", ThisKey = "InvoiceId", OtherKey = "InvoiceId", IsForeignKey = true)]
        public Invoice Invoice
        {
            get => _Invoice.Entity;
            set
            {
                var previous = _Invoice.Entity;
                // HasLoadedOrAssignedValue lets a first null assignment run, so InvoiceId becomes
                // 0 on a fresh line.
                if (previous == value && _Invoice.HasLoadedOrAssignedValue) return;
                // Clearing first means a re-entrant call from the old set's remove handler, which
                // assigns null, finds previous and value both null and returns.
                _Invoice.Entity = null;
                previous?.InvoiceItems.Remove(this);
                _Invoice.Entity = value;
                value?.InvoiceItems.Add(this);
                // e.g. invoice 15 gives InvoiceId 15; null gives 0.
                InvoiceId = value?.InvoiceId ?? default(int);
            }
        }
    }
}
