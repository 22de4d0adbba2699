/*
 * Maps dbo.StockJournals with only its database-generated key, StockJournalId, mapped as a column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StockJournals")]
    public class StockJournal
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int StockJournalId { get; set; }
    }
}
