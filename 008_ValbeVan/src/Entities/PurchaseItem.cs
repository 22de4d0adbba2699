/*
 * Maps a row of dbo.PurchaseItems: a purchase date, the time it was entered and the JournalId it
 * belongs to, under a database-generated key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PurchaseItems")]
    public class PurchaseItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PurchaseItemId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int JournalId { get; set; }
    }
}
