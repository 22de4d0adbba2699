/*
 * Read model of vw_Wages: one row per wage with bank details, the allowance and deduction
 * breakdown (basic, misc, other, Payee, pension) and the totals, all as the view computes them. No
 * key is mapped, so rows are read-only. The WageId column matches a row to its Wage.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Wages")]
    public class WageView
    {
        [Column]
        public string AccountNo { get; set; }

        [Column]
        public string BankCode { get; set; }

        [Column]
        public int BankId { get; set; }

        [Column]
        public decimal BasicAllowance { get; set; }

        [Column]
        public string FullName { get; set; }

        [Column]
        public decimal MiscAllowance { get; set; }

        [Column]
        public decimal OtherAllowance { get; set; }

        [Column]
        public decimal OtherDeductions { get; set; }

        [Column]
        public decimal Payee { get; set; }

        [Column]
        public decimal Pension { get; set; }

        [Column]
        public decimal Total { get; set; }

        [Column]
        public decimal TotalAllowance { get; set; }

        [Column]
        public decimal TotalDeduction { get; set; }

        [Column]
        public DateTime ValueDate { get; set; }

        [Column]
        public int WageId { get; set; }
    }
}
