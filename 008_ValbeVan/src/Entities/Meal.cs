using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Meals")]
    public class Meal
    {
        // The combo sale's id (ComboSale.Meal keys it so); ComboSaleId is the same value, computed by Schema.sql.
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public int ChefId { get; set; }

        [Column(IsDbGenerated = true)]
        public int ComboSaleId { get; set; }

        // The minutes from its start to its end (MealDialog shows it once the meal has ended).
        public int Duration => (int)((EndDate - StartDate)?.TotalMinutes ?? 0);

        [Column]
        public DateTime? EndDate { get; set; }

        [Column]
        public int PackerId { get; set; }

        [Column]
        public int ServerId { get; set; }

        [Column]
        public DateTime? StartDate { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.MealStatus Status { get; set; }

        private EntityRef<ComboSale> _ComboSale;
        [Association(Storage = "_ComboSale", ThisKey = "Id", OtherKey = "Id", IsForeignKey = true)]
        public ComboSale ComboSale
        {
            get => _ComboSale.Entity;
            set
            {
                var previous = _ComboSale.Entity;
                if (previous == value && _ComboSale.HasLoadedOrAssignedValue) return;
                _ComboSale.Entity = null;
                if (previous != null) previous.Meal = null;
                _ComboSale.Entity = value;
                if (value != null) value.Meal = this;
                Id = value?.Id ?? default(int);
            }
        }
    }
}
