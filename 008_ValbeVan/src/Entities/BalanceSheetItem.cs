/*
 * Maps a dbo.BalanceSheetItems row: a nominal ledger line with its debit, credit and balance,
 * grouped under a heading id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.BalanceSheetItems")]
    public class BalanceSheetItem
    {
        /// <summary>
        /// The key is named BalanceSheetItemId rather than Id and is generated by the database.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int BalanceSheetItemId { get; set; }

        [Column]
        public decimal Balance { get; set; }

        [Column]
        public decimal Credit { get; set; }

        [Column]
        public decimal Debit { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int HeadingId { get; set; }

        [Column]
        public int NominalId { get; set; }

        [Column]
        public string NominalLedger { get; set; }
    }
}
