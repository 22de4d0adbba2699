/*
 * Maps a Discounts row that names who gave a discount on a journal; a journal points back at one
 * Discount rather than a set.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Discounts")]
    public class Discount
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int DiscountId { get; set; }

        [Column]
        public string Discounter { get; set; }

        [Column]
        public int JournalId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                _Journal.Entity = null;
                // One-to-one bookkeeping: the old journal's Discount is cleared, the new journal's
                // is set to this row, and its key is copied into JournalId, which is 0 when null.
                if (previous != null) previous.Discount = null;
                _Journal.Entity = value;
                if (value != null) value.Discount = this;
                JournalId = value?.JournalId ?? default(int);
            }
        }
    }
}
