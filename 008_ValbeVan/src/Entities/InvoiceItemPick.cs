/*
 * Maps dbo.InvoiceItemPicks, a dated whole-number quantity picked for an invoice item by a staff
 * member at a store. It holds plain ids with no associations, so nothing here keeps related
 * objects in step.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.InvoiceItemPicks")]
    public class InvoiceItemPick
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int InvoiceItemPickId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int ItemId { get; set; }

        [Column]
        public int Quantity { get; set; }

        [Column]
        public int StaffId { get; set; }

        [Column]
        public int StoreId { get; set; }
    }
}
