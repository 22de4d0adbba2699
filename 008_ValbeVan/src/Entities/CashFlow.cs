/*
 * Maps dbo.CashFlows with only its generated key, so queries on it return ids alone.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.CashFlows")]
    public class CashFlow
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int CashFlowId { get; set; }
    }
}
