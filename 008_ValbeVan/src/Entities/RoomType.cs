/*
 * Maps a row of dbo.RoomTypes and owns three child sets (rooms, consumables and profile prices),
 * each keyed by RoomTypeId on the child. The constructor wires each set with callbacks, so adding
 * a child sets that child's RoomType to this one and removing it sets it to null. The
 * RoomConsumable and RoomTypeProfilePrice setters then move the foreign key.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RoomTypes")]
    public class RoomType
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Shown as its Description, which may be null.
        /// </summary>
        public override string ToString() => Description;

        [Column]
        public decimal Price { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        public RoomType()
        {
            _Rooms = new EntitySet<Room>(x => x.RoomType = this, x => x.RoomType = null);
            _RoomConsumables = new EntitySet<RoomConsumable>(x => x.RoomType = this, x => x.RoomType = null);
            _RoomTypeProfilePrices = new EntitySet<RoomTypeProfilePrice>(x => x.RoomType = this, x => x.RoomType = null);
        }

        private EntitySet<RoomConsumable> _RoomConsumables;
        /// <summary>
        /// Setting replaces the contents through Assign rather than swapping the set instance, so
        /// the callbacks wired in the constructor stay in place.
        /// </summary>
        [Association(Storage = "_RoomConsumables", ThisKey = "Id", OtherKey = "RoomTypeId")]
        public EntitySet<RoomConsumable> RoomConsumables { get => _RoomConsumables; set => _RoomConsumables.Assign(value); }

        private EntitySet<RoomTypeProfilePrice> _RoomTypeProfilePrices;
        [Association(Storage = "_RoomTypeProfilePrices", ThisKey = "Id", OtherKey = "RoomTypeId")]
        public EntitySet<RoomTypeProfilePrice> RoomTypeProfilePrices { get => _RoomTypeProfilePrices; set => _RoomTypeProfilePrices.Assign(value); }

        private EntitySet<Room> _Rooms;
        [Association(Storage = "_Rooms", ThisKey = "Id", OtherKey = "RoomTypeId")]
        public EntitySet<Room> Rooms { get => _Rooms; set => _Rooms.Assign(value); }
    }
}
