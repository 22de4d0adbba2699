/*
 * Maps WageExemptions rows, each tied one-to-one to a wage item. The association joins on
 * WageItemId, not ItemId. The WageItem setter updates WageItemId and the item's WageExemption
 * back-reference, while ItemId, ExemptionId and PayrollExemptionId are plain columns that no code
 * here sets.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.WageExemptions")]
    public class WageExemption
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int WageExemptionId { get; set; }

        [Column]
        public int ExemptionId { get; set; }

        [Column]
        public int ItemId { get; set; }

        [Column]
        public int PayrollExemptionId { get; set; }

        [Column]
        public int WageItemId { get; set; }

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
                if (previous != null) previous.WageExemption = null;
                _WageItem.Entity = value;
                if (value != null) value.WageExemption = this;
                WageItemId = value?.ItemId ?? default(int);
            }
        }
    }
}
