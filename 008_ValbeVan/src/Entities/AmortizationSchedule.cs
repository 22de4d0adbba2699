/*
 * Maps dbo.AmortizationSchedules: dated amounts belonging to one amortization, each with the
 * journal it was posted under once posted.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.AmortizationSchedules")]
    public class AmortizationSchedule
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int AmortizationScheduleId { get; set; }

        [Column]
        public int AmortizationId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public DateTime Date { get; set; }

        // The journal that posted it (Shared.Amortize); none until then.
        [Column]
        public int? JournalId { get; set; }

        private EntityRef<Amortization> _Amortization;
        [Association(Storage = "_Amortization", ThisKey = "AmortizationId", OtherKey = "Id", IsForeignKey = true)]
        public Amortization Amortization { get => _Amortization.Entity; set { _Amortization.Entity = value; if (value != null) AmortizationId = value.Id; } }
    }
}
