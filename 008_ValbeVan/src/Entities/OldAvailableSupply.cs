/*
 * Maps the OldAvailableSupplies table for LINQ to SQL; only its key is mapped, and the database
 * assigns it.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.OldAvailableSupplies")]
    public class OldAvailableSupply
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int OldAvailableSupplyId { get; set; }
    }
}
