using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ComboSales")]
    public class ComboSale
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int MealId { get; set; }

        [Column]
        public decimal PercentDiscount { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public int StoreId { get; set; }

        private EntitySet<ComboStock> _ComboStocks = new EntitySet<ComboStock>();
        [Association(Storage = "_ComboStocks", ThisKey = "Id", OtherKey = "ComboSaleId")]
        public EntitySet<ComboStock> ComboStocks { get => _ComboStocks; set => _ComboStocks.Assign(value); }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal { get => _Journal.Entity; set => _Journal.Entity = value; }

        private EntityRef<Meal> _Meal;
        [Association(Storage = "_Meal", ThisKey = "MealId", OtherKey = "Id", IsForeignKey = true)]
        public Meal Meal { get => _Meal.Entity; set => _Meal.Entity = value; }
    }
}
