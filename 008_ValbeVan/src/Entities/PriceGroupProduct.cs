/*
 * Maps dbo.PriceGroupProducts with only its database-generated key; no other columns are mapped.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PriceGroupProducts")]
    public class PriceGroupProduct
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PriceGroupProductId { get; set; }
    }
}
