/*
 * Maps dbo.PendingStockMargins with only its database-generated key, so rows carry no other data.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PendingStockMargins")]
    public class PendingStockMargin
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PendingStockMarginId { get; set; }
    }
}
