/*
 * Reads rows of the vw_SupplyRefunds view: description, price, quantity, remarks, optional return
 * date, stock id and store name. It has no key member, so LINQ to SQL only reads it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_SupplyRefunds")]
    public class SupplyRefundView
    {
        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public DateTime? ReturnedOn { get; set; }

        [Column]
        public int StockId { get; set; }

        [Column]
        public string Store { get; set; }
    }
}
