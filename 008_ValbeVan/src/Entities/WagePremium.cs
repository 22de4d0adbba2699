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
        public Premium Premium { get => _Premium.Entity; set => _Premium.Entity = value; }

        private EntityRef<WageItem> _WageItem;
        [Association(Storage = "_WageItem", ThisKey = "ItemId", OtherKey = "ItemId", IsForeignKey = true)]
        public WageItem WageItem { get => _WageItem.Entity; set => _WageItem.Entity = value; }
    }
}
