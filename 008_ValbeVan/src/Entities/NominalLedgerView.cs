/*
 * Maps rows of the vw_NominalLedgers view for LINQ to SQL reads, each holding a ledger id, a
 * description and a type id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_NominalLedgers")]
    public class NominalLedgerView
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int TypeId { get; set; }
    }
}
