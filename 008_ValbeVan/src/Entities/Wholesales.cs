/*
 * Read model of vw_Wholesales: one sold line with its receipt number, journal, category,
 * manufacturer, prices, discount, mark-up, cost and profit, as the view computes them. Staff and
 * Transactor are name strings here, not entities. No key is mapped, so rows are read-only.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Wholesales")]
    public class Wholesale
    {
        [Column]
        public string Category { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Discount { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public decimal Gross { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        [Column]
        public decimal MarkUp { get; set; }

        [Column]
        public decimal Net { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public decimal Profit { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public decimal TotalCost { get; set; }

        [Column]
        public string Transactor { get; set; }
    }
}
