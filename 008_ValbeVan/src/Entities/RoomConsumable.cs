/*
 * Maps a row of dbo.RoomConsumables: a quantity of one product for one room type. Both link
 * setters keep three things in step: the stored reference, the parent's RoomConsumables set and
 * the foreign key column. After either side changes, the row saves under the new parent.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RoomConsumables")]
    public class RoomConsumable
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int RoomConsumableId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public double Quantity { get; set; }

        [Column]
        public int RoomTypeId { get; set; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.RoomConsumables.Remove(this);
                _Product.Entity = value;
                value?.RoomConsumables.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }

        private EntityRef<RoomType> _RoomType;
        [Association(Storage = "_RoomType", ThisKey = "RoomTypeId", OtherKey = "Id", IsForeignKey = true)]
        public RoomType RoomType
        {
            get => _RoomType.Entity;
            set
            {
                var previous = _RoomType.Entity;
                // The guard ends the loop back from RoomType's set: adding this row runs that
                // set's callback, which sets RoomType = this again and returns here, as the value
                // is already stored.
                if (previous == value && _RoomType.HasLoadedOrAssignedValue) return;
                _RoomType.Entity = null;
                previous?.RoomConsumables.Remove(this);
                _RoomType.Entity = value;
                value?.RoomConsumables.Add(this);
                // A null parent writes 0 to RoomTypeId, as default(int).
                RoomTypeId = value?.Id ?? default(int);
            }
        }
    }
}
