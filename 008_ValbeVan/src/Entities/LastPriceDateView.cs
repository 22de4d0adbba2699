/*
 * Maps the dbo.vw_LastPriceDates view, where each row pairs a text Id with a product's id, code,
 * description and price. No key column is marked, so LINQ to SQL cannot track changes to these
 * rows.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_LastPriceDates")]
    public class LastPriceDateView
    {
        [Column]
        public string Id { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProductId { get; set; }
    }
}
