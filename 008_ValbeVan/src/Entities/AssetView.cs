/*
 * Read-only projection of the dbo.vw_Assets view that adds an amount, credit and debit ids, a tag
 * number, a count and a transactor id to the asset fields.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Assets")]
    public class AssetView
    {
        /// <summary>
        /// Marked as primary key so LINQ to SQL can track rows; IsDbGenerated keeps it out of any
        /// insert.
        /// </summary>
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public int CategoryId { get; set; }

        [Column]
        public int CreditId { get; set; }

        [Column]
        public int DebitId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public bool Existing { get; set; }

        [Column]
        public DateTime PurchaseDate { get; set; }

        [Column]
        public decimal ScrapValue { get; set; }

        [Column]
        public DateTime StartDate { get; set; }

        [Column]
        public string TagNo { get; set; }

        /// <summary>
        /// Nullable, so a row where the view yields no count maps to null.
        /// </summary>
        [Column]
        public int? TotalCount { get; set; }

        [Column]
        public int TransactorId { get; set; }
    }
}
