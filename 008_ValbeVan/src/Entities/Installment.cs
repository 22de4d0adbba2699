using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Installments")]
    public class Installment
    {
        [Column(Name = "Id", IsPrimaryKey = true, IsDbGenerated = true)]
        public int InstallmentId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public DateTime DueDate { get; set; }

        [Column]
        public int PaymentPlanId { get; set; }
    }
}
