/*
 * Maps dbo.Amortizations, keyed by its journal's id. Each row holds debit and credit account ids,
 * an item id, approval details and its schedule rows. Assigning a Journal, or adding a schedule,
 * copies the keys across.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Amortizations")]
    public class Amortization
    {
        public Amortization()
        {
            // The callbacks set or clear each schedule's Amortization. That setter copies this Id
            // into the schedule's AmortizationId, so added schedules pick up the key.
            _AmortizationSchedules = new EntitySet<AmortizationSchedule>(x => x.Amortization = this, x => x.Amortization = null);
        }

        // The journal's id (Journal.Amortization, AssetRegisterGenerator, AuthorizeAmortizationSchedule key it so).
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public bool Approved { get; set; }

        [Column]
        public string ApprovedBy { get; set; }

        [Column]
        public DateTime? ApprovedOn { get; set; }

        [Column]
        public int CreditId { get; set; }

        [Column]
        public int DebitId { get; set; }

        [Column]
        public int ItemId { get; set; }

        private EntitySet<AmortizationSchedule> _AmortizationSchedules;
        [Association(Storage = "_AmortizationSchedules", ThisKey = "Id", OtherKey = "AmortizationId")]
        public EntitySet<AmortizationSchedule> AmortizationSchedules { get => _AmortizationSchedules; set => _AmortizationSchedules.Assign(value); }

        private EntityRef<Journal> _Journal;
        /// <summary>
        /// Assigning a journal copies its JournalId into Id. The key is not generated by the
        /// database, so it must come from here or be set directly before insert. Assigning null
        /// leaves Id unchanged.
        /// </summary>
        [Association(Name = "Journal_Amortization", Storage = "_Journal", ThisKey = "Id", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal { get => _Journal.Entity; set { _Journal.Entity = value; if (value != null) Id = value.JournalId; } }
    }
}
