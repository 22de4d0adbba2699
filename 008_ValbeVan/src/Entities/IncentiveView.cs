/*
 * Maps rows of dbo.vw_Incentives, one per incentive with its number, remarks, value and the names
 * of its staff, store and transactor. Id is marked as a database-generated primary key, which lets
 * LINQ to SQL track these rows by identity.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Incentives")]
    public class IncentiveView
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string No { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public string Staff { get; set; }

        [Column]
        public string Store { get; set; }

        [Column]
        public string Transactor { get; set; }

        [Column]
        public decimal Value { get; set; }
    }
}
