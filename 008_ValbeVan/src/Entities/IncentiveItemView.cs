/*
 * Maps rows of dbo.vw_IncentiveItems, each a stock line of an incentive joined with its product,
 * store, staff and transactor names and its prices. No member is a primary key, so these rows can
 * be queried but not inserted, updated or deleted through LINQ to SQL.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_IncentiveItems")]
    public class IncentiveItemView
    {
        [Column]
        public string Category { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Discount, Gross and Net are read as the view supplies them; nothing here checks that
        /// they agree.
        /// </summary>
        [Column]
        public decimal Discount { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public decimal Gross { get; set; }

        [Column]
        public int IncentiveId { get; set; }

        [Column]
        public string Manufacturer { get; set; }

        [Column]
        public decimal Net { get; set; }

        [Column]
        public string No { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProductId { get; set; }

        /// <summary>
        /// A double, so fractional quantities can appear.
        /// </summary>
        [Column]
        public double Quantity { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public decimal SellingPrice { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public int StockId { get; set; }

        /// <summary>
        /// StockIn and StockOut are separate columns; this class does not combine them.
        /// </summary>
        [Column]
        public double StockIn { get; set; }

        [Column]
        public double StockOut { get; set; }

        [Column]
        public string Store { get; set; }

        [Column]
        public string Transactor { get; set; }

        [Column]
        public string Unit { get; set; }

        [Column]
        public decimal Value { get; set; }
    }
}
