/*
 * Reads rows of the vw_Transactions view: amount, date, who entered it, journal id, receipt
 * number, remarks, tags, and transactor and type names. With no key member, LINQ to SQL can read
 * these rows but not change them.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Transactions")]
    public class Transaction
    {
        [Column]
        public decimal Amount { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public string Transactor { get; set; }

        [Column]
        public string Type { get; set; }
    }
}
