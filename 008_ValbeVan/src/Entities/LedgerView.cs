/*
 * Maps the dbo.vw_Ledgers view: ledger lines joined with their account name, journal date, receipt
 * number, remarks and who entered them. No key column is marked, so LINQ to SQL cannot track
 * changes to these rows.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Ledgers")]
    public class LedgerView
    {
        [Column]
        public string Account { get; set; }

        [Column]
        public int AccountId { get; set; }

        [Column]
        public decimal Credit { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public decimal Debit { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        [Column]
        public string Remarks { get; set; }
    }
}
