/*
 * Maps dbo.SalesTaxes with only its database-generated key, SalesTaxId, mapped as a column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SalesTaxes")]
    public class SalesTax
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int SalesTaxId { get; set; }
    }
}
