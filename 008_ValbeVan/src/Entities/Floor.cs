/*
 * Maps dbo.Floors, a numbered floor of a building that holds rooms. The Building setter moves the
 * floor between buildings' Floors collections and copies the building's Id into BuildingId. The
 * Rooms set, built in the constructor, sets each added room's Floor to this floor and sets it to
 * null on removal.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Floors")]
    public class Floor
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int BuildingId { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Lists and bindings show Description; a null Description gives null.
        /// </summary>
        public override string ToString() => Description;

        [Column]
        public int No { get; set; }

        private EntityRef<Building> _Building;
        [Association(Storage = "_Building", ThisKey = "BuildingId", OtherKey = "Id", IsForeignKey = true)]
        public Building Building
        {
            get => _Building.Entity;
            set
            {
                var previous = _Building.Entity;
                if (previous == value && _Building.HasLoadedOrAssignedValue) return;
                _Building.Entity = null;
                previous?.Floors.Remove(this);
                _Building.Entity = value;
                value?.Floors.Add(this);
                // The building's key is Id, as OtherKey names it; a detached floor gets 0.
                BuildingId = value?.Id ?? default(int);
            }
        }

        public Floor()
        {
            _Rooms = new EntitySet<Room>(x => x.Floor = this, x => x.Floor = null);
        }

        private EntitySet<Room> _Rooms;
        /// <summary>
        /// The setter uses Assign to replace the set's contents, not the set itself, so the
        /// handlers made in the constructor stay attached.
        /// </summary>
        [Association(Storage = "_Rooms", ThisKey = "Id", OtherKey = "FloorId")]
        public EntitySet<Room> Rooms { get => _Rooms; set => _Rooms.Assign(value); }
    }
}
