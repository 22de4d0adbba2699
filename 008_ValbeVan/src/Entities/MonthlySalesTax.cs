/*
 * Maps the dbo.vw_MonthlySalesTaxes view: per-item sales totals with category, department and
 * manufacturer, gross and net amounts, input and output tax, tax payable, profit and cost. No key
 * column is marked, so LINQ to SQL cannot track changes to these rows.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_MonthlySalesTaxes")]
    public class MonthlySalesTax
    {
        [Column]
        public string Category { get; set; }

        [Column]
        public int CategoryId { get; set; }

        [Column]
        public string Department { get; set; }

        [Column]
        public int DepartmentId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Discount { get; set; }

        [Column]
        public decimal Gross { get; set; }

        [Column]
        public decimal InputTax { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        [Column]
        public int ManufacturerId { get; set; }

        [Column]
        public decimal Net { get; set; }

        [Column]
        public decimal OutputTax { get; set; }

        [Column]
        public decimal Profit { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public decimal TaxPayable { get; set; }

        [Column]
        public bool Taxable { get; set; }

        [Column]
        public decimal TaxRate { get; set; }

        [Column]
        public decimal TotalCost { get; set; }

        /// <summary>
        /// The format puts the four-digit year, a hyphen, then the month padded to two digits, so
        /// month 3 becomes "03". The current culture's calendar applies.
        /// </summary>
        public static string GetMonth(DateTime date) => date.ToString("yyyy-MM");
    }
}
