/*
 * Maps WageFreeDays rows that link a free day to a wage item. FreeDay is many-to-one: its setter
 * moves this row between FreeDay.WageFreeDays collections and copies the free day's Id into
 * FreeDayId. WageItem is one-to-one through WageItemId and sets the item's WageFreeDay
 * back-reference. Neither setter touches the ItemId column.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.WageFreeDays")]
    public class WageFreeDay
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int WageFreeDayId { get; set; }

        [Column]
        public int FreeDayId { get; set; }

        [Column]
        public int ItemId { get; set; }

        [Column]
        public int WageItemId { get; set; }

        private EntityRef<FreeDay> _FreeDay;
        [Association(Storage = "_FreeDay", ThisKey = "FreeDayId", OtherKey = "Id", IsForeignKey = true)]
        public FreeDay FreeDay
        {
            get => _FreeDay.Entity;
            set
            {
                var previous = _FreeDay.Entity;
                // Reassigning the same free day once it is loaded or assigned returns early, so
                // the row is not removed from and added back to its collection.
                if (previous == value && _FreeDay.HasLoadedOrAssignedValue) return;
                _FreeDay.Entity = null;
                previous?.WageFreeDays.Remove(this);
                _FreeDay.Entity = value;
                value?.WageFreeDays.Add(this);
                FreeDayId = value?.Id ?? default(int);
            }
        }

        private EntityRef<WageItem> _WageItem;
        [Association(Storage = "_WageItem", ThisKey = "WageItemId", OtherKey = "ItemId", IsForeignKey = true)]
        public WageItem WageItem
        {
            get => _WageItem.Entity;
            set
            {
                var previous = _WageItem.Entity;
                if (previous == value && _WageItem.HasLoadedOrAssignedValue) return;
                _WageItem.Entity = null;
                if (previous != null) previous.WageFreeDay = null;
                _WageItem.Entity = value;
                if (value != null) value.WageFreeDay = this;
                WageItemId = value?.ItemId ?? default(int);
            }
        }
    }
}
