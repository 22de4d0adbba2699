/*
 * Maps rows of the view dbo.vw_Expenses, each one expense line with its date, receipt, staff and
 * transactor names as text. No member is marked as primary key, so LINQ to SQL can query these
 * rows but cannot insert, update or delete them through this class.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Expenses")]
    public class ExpenseView
    {
        [Column]
        public decimal Amount { get; set; }

        [Column]
        public decimal Cost { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public double Quantity { get; set; }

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
