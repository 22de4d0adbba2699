/*
 * Maps a customer's payment plan: its start date, interval id and owning journal, together with
 * its installments. The constructor's installment set assigns each added installment's PaymentPlan
 * and clears it on removal. The Journal setter moves the plan between journals' PaymentPlans sets
 * and copies JournalId, which becomes 0 when the journal is cleared.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PaymentPlans")]
    public class PaymentPlan
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PaymentPlanId { get; set; }

        [Column]
        public int CustomerId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public int IntervalId { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public DateTime StartDate { get; set; }

        public PaymentPlan()
        {
            // Adding an installment sets its PaymentPlan, which lets that installment take this
            // plan's key. Removing one sets it to null.
            _Installments = new EntitySet<Installment>(x => x.PaymentPlan = this, x => x.PaymentPlan = null);
        }

        private EntitySet<Installment> _Installments;
        /// <summary>
        /// Installments match on PaymentPlanId, which stays 0 until the database assigns the plan's
        /// id.
        /// </summary>
        [Association(Storage = "_Installments", ThisKey = "PaymentPlanId", OtherKey = "PaymentPlanId")]
        public EntitySet<Installment> Installments { get => _Installments; set => _Installments.Assign(value); }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returns when the journal is unchanged and already loaded or assigned. This also
                // ends any callback round trip from the journal's PaymentPlans set.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                // The reference is cleared before the old journal drops this plan, so a removal
                // callback that assigns null returns at once.
                _Journal.Entity = null;
                previous?.PaymentPlans.Remove(this);
                _Journal.Entity = value;
                value?.PaymentPlans.Add(this);
                JournalId = value?.JournalId ?? default(int);
            }
        }
    }
}
