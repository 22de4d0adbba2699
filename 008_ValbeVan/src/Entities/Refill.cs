/*
 * Reads rows of the dbo.vw_Refills view: the date, product, quantity, cost price, supplier and
 * user of each refill. No column is a primary key, so LINQ to SQL can read these rows but not
 * update them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Refills")]
    public class Refill
    {
        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Product { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public decimal CostPrice { get; set; }

        [Column]
        public string Supplier { get; set; }

        [Column]
        public string User { get; set; }
    }
}
