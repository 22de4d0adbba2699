/*
 * Read-only rows of dbo.vw_CashAudits, each an amount with a date, receipt number, resolved flag,
 * tags and user name.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_CashAudits")]
    public class CashAuditView
    {
        /// <summary>
        /// Marked as key so LINQ to SQL can track rows; IsDbGenerated keeps it out of any insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string ReceiptNo { get; set; }

        [Column]
        public bool Resolved { get; set; }

        [Column]
        public string Tags { get; set; }

        [Column]
        public string Username { get; set; }
    }
}
