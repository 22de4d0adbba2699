/*
 * Reads rows of the vw_Supplies view: amount, entry time, journal id, receipt number, remarks, and
 * staff and transactor names. Without a key member, the rows are read-only to LINQ to SQL.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Supplies")]
    public class SupplyView
    {
        [Column]
        public decimal Amount { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public string Transactor { get; set; }
    }
}
