/*
 * Maps the OldAvailableProductSupplies table for LINQ to SQL; only its key is mapped, and the
 * database assigns it on insert.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OldAvailableProductSupplies")]
    public class OldAvailableProductSupply
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OldAvailableProductSupplyId { get; set; }
    }
}
