/*
 * Maps a ComboSales row, a priced bundle with a discount and quantity recorded against a journal,
 * a store and a meal, and keeps both sides of its LINQ to SQL associations in step. The
 * constructor wires ComboStocks so that adding or removing a ComboStock sets or clears that row's
 * ComboSale back-reference. The Journal and Meal setters do the same bookkeeping from this side,
 * and Journal also copies the journal's key into JournalId so the foreign key column matches the
 * object graph before changes are submitted.
 */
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

        public ComboSale()
        {
            // The first callback runs on add and the second on remove; ComboStock's ComboSale
            // setter then adds the row to this set, and its same-value early return ends that
            // round trip.
            _ComboStocks = new EntitySet<ComboStock>(x => x.ComboSale = this, x => x.ComboSale = null);
        }

        private EntitySet<ComboStock> _ComboStocks;
        [Association(Storage = "_ComboStocks", ThisKey = "Id", OtherKey = "ComboSaleId")]
        public EntitySet<ComboStock> ComboStocks { get => _ComboStocks; set => _ComboStocks.Assign(value); }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // An unchanged journal that is already loaded or assigned returns here, so
                // assigning it again does not remove and re-add this sale.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                // The reference is cleared before the old journal's set is touched, so anything
                // reading Journal during that removal sees no journal.
                _Journal.Entity = null;
                previous?.ComboSales.Remove(this);
                _Journal.Entity = value;
                value?.ComboSales.Add(this);
                // Clearing the journal writes 0 rather than keeping the old key: a sale on journal
                // 42 set to null ends with JournalId 0.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        private EntityRef<Meal> _Meal;
        [Association(Storage = "_Meal", ThisKey = "Id", OtherKey = "Id", IsUnique = true, IsForeignKey = false)]
        public Meal Meal
        {
            get => _Meal.Entity;
            set
            {
                var previous = _Meal.Entity;
                // One-to-one link: the previous meal's ComboSale is cleared and the new meal's is
                // pointed here; unlike Journal, no key column is copied.
                if (previous == value && _Meal.HasLoadedOrAssignedValue) return;
                _Meal.Entity = null;
                if (previous != null) previous.ComboSale = null;
                _Meal.Entity = value;
                if (value != null) value.ComboSale = this;
            }
        }
    }
}
