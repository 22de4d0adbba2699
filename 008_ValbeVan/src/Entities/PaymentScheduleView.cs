/*
 * Maps rows of the vw_PaymentSchedules view: an amount tied to a customer id and full name, keyed
 * by the view's Id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_PaymentSchedules")]
    public class PaymentScheduleView
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public int CustomerId { get; set; }

        [Column]
        public string FullName { get; set; }
    }
}
