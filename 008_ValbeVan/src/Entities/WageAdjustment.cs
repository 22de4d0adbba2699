/*
 * Maps WageAdjustments rows, each tied one-to-one to a wage item through ItemId. The WageItem
 * setter clears the old item's WageAdjustment, points the new item's WageAdjustment at this row
 * and copies its ItemId, or 0 for null. AdjustmentId is a plain column with no association here.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.WageAdjustments")]
    public class WageAdjustment
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int WageAdjustmentId { get; set; }

        [Column]
        public int AdjustmentId { get; set; }

        [Column]
        public int ItemId { get; set; }

        private EntityRef<WageItem> _WageItem;
        [Association(Storage = "_WageItem", ThisKey = "ItemId", OtherKey = "ItemId", IsForeignKey = true)]
        public WageItem WageItem
        {
            get => _WageItem.Entity;
            set
            {
                var previous = _WageItem.Entity;
                if (previous == value && _WageItem.HasLoadedOrAssignedValue) return;
                _WageItem.Entity = null;
                if (previous != null) previous.WageAdjustment = null;
                _WageItem.Entity = value;
                if (value != null) value.WageAdjustment = this;
                ItemId = value?.ItemId ?? default(int);
            }
        }
    }
}
