/*
 * Read model of vw_WageItems: one line of a wage with the staff name, bank account, debit, credit,
 * remarks and value date. No key is mapped, so rows are read-only.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_WageItems")]
    public class WageItemView
    {
        [Column]
        public string AccountNo { get; set; }

        [Column]
        public int BankId { get; set; }

        [Column]
        public decimal Credit { get; set; }

        [Column]
        public decimal Debit { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public DateTime ValueDate { get; set; }
    }
}
