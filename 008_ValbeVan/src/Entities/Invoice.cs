/*
 * Maps dbo.Invoices, a sales invoice with its customer, status, picking and packing fields and a
 * set of InvoiceItem lines. Status is a typed view over StatusId, and Description and
 * StatusDescription are rebuilt from other members on every read. The constructor wires
 * InvoiceItems so that adding a line sets its Invoice, and through InvoiceItem's setter its
 * InvoiceId, to this invoice; removing a line sets them to null and 0.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Invoices")]
    public class Invoice
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int InvoiceId { get; set; }

        [Column]
        public string CheckerIds { get; set; }

        /// <summary>
        /// A stored text column, separate from CustomerId; Description uses this text.
        /// </summary>
        [Column]
        public string Customer { get; set; }

        [Column]
        public int CustomerId { get; set; }

        // The invoice's number and customer (as InvoiceView.Description words them), computed by Schema.sql; LINQ to SQL never writes it.
        private string _Description;
        /// <summary>
        /// The getter rebuilds the text on each read from InvoiceNo and Customer, so it follows
        /// in-memory edits before a save; e.g. "A12" with a null Customer formats as "A12 " and
        /// Trim leaves "A12".
        /// </summary>
        [Column(Storage = "_Description", IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)]
        public string Description => string.Format("{0} {1}", InvoiceNo, Customer).Trim();

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string InvoiceNo { get; set; }

        [Column]
        public bool IsWholeSale { get; set; }

        [Column]
        public string Location { get; set; }

        [Column]
        public bool Packed { get; set; }

        [Column]
        public int Pages { get; set; }

        [Column]
        public int PickerId { get; set; }

        /// <summary>
        /// Not a column: LINQ to SQL never loads or saves it, and it stays null until code sets it.
        /// </summary>
        public global::System.Collections.Generic.List<ValbeVan.Entities.CartStaffPickItem> PickingItems { get; set; }

        [Column]
        public int PrintCount { get; set; }

        [Column]
        public int ProcessorId { get; set; }

        [Column]
        public int ProfileId { get; set; }

        /// <summary>
        /// Casts without a range check; only StatusId is stored.
        /// </summary>
        public global::ValbeVan.Common.Enums.SalesStatus Status { get => (global::ValbeVan.Common.Enums.SalesStatus)StatusId; set => StatusId = (int)value; }

        // The status's name (SalesStatus, first-declared names), computed by Schema.sql; LINQ to SQL never writes it.
        private string _StatusDescription;
        /// <summary>
        /// Like Description, the getter derives the name from Status on each read rather than
        /// returning the stored field.
        /// </summary>
        [Column(Storage = "_StatusDescription", IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)]
        public string StatusDescription => global::ValbeVan.Common.Extensions.EnumExtensions.GetName(Status);

        [Column]
        public int StatusId { get; set; }

        [Column]
        public int TypeId { get; set; }

        public Invoice()
        {
            _InvoiceItems = new EntitySet<InvoiceItem>(x => x.Invoice = this, x => x.Invoice = null);
        }

        private EntitySet<InvoiceItem> _InvoiceItems;
        /// <summary>
        /// The setter uses Assign to replace the set's contents, so the handlers from the
        /// constructor stay attached.
        /// </summary>
        [Association(Storage = "_InvoiceItems", ThisKey = "InvoiceId", OtherKey = "InvoiceId")]
        public EntitySet<InvoiceItem> InvoiceItems { get => _InvoiceItems; set => _InvoiceItems.Assign(value); }
    }
}
