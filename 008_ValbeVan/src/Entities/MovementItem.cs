/*
 * Maps dbo.MovementItems, which ties one stock line to one movement. Both setters follow the same
 * steps: skip a repeat of the loaded value, clear the reference, remove this item from the old
 * owner's MovementItems, set the new owner, add the item there and copy the owner's key. As a
 * result the movement and the stock each list it once.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.MovementItems")]
    public class MovementItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int MovementItemId { get; set; }

        [Column]
        public int MovementId { get; set; }

        [Column]
        public int StockId { get; set; }

        private EntityRef<Movement> _Movement;
        [Association(Storage = "_Movement", ThisKey = "MovementId", OtherKey = "MoveId", IsForeignKey = true)]
        public Movement Movement
        {
            get => _Movement.Entity;
            set
            {
                var previous = _Movement.Entity;
                // Setting the same loaded movement again returns early, so the item is not added
                // to its set twice.
                if (previous == value && _Movement.HasLoadedOrAssignedValue) return;
                _Movement.Entity = null;
                previous?.MovementItems.Remove(this);
                _Movement.Entity = value;
                value?.MovementItems.Add(this);
                // The key comes from Movement.MoveId, whose name differs from this MovementId
                // column; a null movement gives 0.
                MovementId = value?.MoveId ?? default(int);
            }
        }

        private EntityRef<Stock> _Stock;
        [Association(Storage = "_Stock", ThisKey = "StockId", OtherKey = "StockId", IsForeignKey = true)]
        public Stock Stock
        {
            get => _Stock.Entity;
            set
            {
                var previous = _Stock.Entity;
                if (previous == value && _Stock.HasLoadedOrAssignedValue) return;
                _Stock.Entity = null;
                previous?.MovementItems.Remove(this);
                _Stock.Entity = value;
                value?.MovementItems.Add(this);
                // A null stock sets StockId to 0.
                StockId = value?.StockId ?? default(int);
            }
        }
    }
}
