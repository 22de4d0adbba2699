/*
 * Maps the dbo.vw_PriceLogs view, which is read-only through LINQ to SQL because it has no key.
 * Each row pairs an old and a new price of a product with the user, the date and a type given as
 * text.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_PriceLogs")]
    public class PriceLogView
    {
        [Column]
        public string Code { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal NewPrice { get; set; }

        [Column]
        public decimal OldPrice { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public string Type { get; set; }

        [Column]
        public string Username { get; set; }
    }
}
