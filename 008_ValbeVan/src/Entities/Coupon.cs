/*
 * Maps a Coupons row: a code issued to a customer under a promotion, with a raw value and a final
 * value, who entered it and who authorized it, and a redemption time. Each coupon belongs to one
 * journal. The Journal setter keeps that journal's Coupons set and JournalId in step with the
 * reference.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Coupons")]
    public class Coupon
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int CouponId { get; set; }

        [Column]
        public string AuthorizedBy { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public int CustomerId { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int PromoId { get; set; }

        [Column]
        public decimal RawValue { get; set; }

        [Column]
        public DateTime? RedeemedOn { get; set; }

        [Column]
        public decimal Value { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Returning on an unchanged, already loaded journal keeps the remove-then-add
                // below from running a second time for the same journal.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                previous?.Coupons.Remove(this);
                _Journal.Entity = value;
                value?.Coupons.Add(this);
                // Copies the new journal's key; assigning null sets JournalId to 0.
                JournalId = value?.JournalId ?? default(int);
            }
        }
    }
}
