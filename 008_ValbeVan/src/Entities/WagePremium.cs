/*
 * Maps WagePremiums rows, which mark a wage item as a line of a given premium. Wage reads
 * PremiumId to pick out tax, pension and misc allowance lines, and reads Premium.IsTaxable to
 * choose taxable credits. Premium is many-to-one and keeps Premium.WagePremiums in step. WageItem
 * is one-to-one through ItemId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.WagePremiums")]
    public class WagePremium
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int WagePremiumId { get; set; }

        [Column]
        public int ItemId { get; set; }

        [Column]
        public int PremiumId { get; set; }

        private EntityRef<Premium> _Premium;
        [Association(Storage = "_Premium", ThisKey = "PremiumId", OtherKey = "PremiumId", IsForeignKey = true)]
        public Premium Premium
        {
            get => _Premium.Entity;
            set
            {
                var previous = _Premium.Entity;
                if (previous == value && _Premium.HasLoadedOrAssignedValue) return;
                _Premium.Entity = null;
                previous?.WagePremiums.Remove(this);
                _Premium.Entity = value;
                value?.WagePremiums.Add(this);
                PremiumId = value?.PremiumId ?? default(int);
            }
        }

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
                if (previous != null) previous.WagePremium = null;
                _WageItem.Entity = value;
                // Wage's premium totals follow this back-reference from each WageItem, so an item
                // without a WagePremium counts in none of them, though NetPayWithLoan still sums
                // it.
                if (value != null) value.WagePremium = this;
                ItemId = value?.ItemId ?? default(int);
            }
        }
    }
}
