/*
 * Maps a dbo.Buildings row and the floors that belong to it through Floor.BuildingId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Buildings")]
    public class Building
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int No { get; set; }

        public Building()
        {
            // Adding a floor to Floors sets its Building to this one; removing it sets Building to
            // null.
            _Floors = new EntitySet<Floor>(x => x.Building = this, x => x.Building = null);
        }

        private EntitySet<Floor> _Floors;
        [Association(Storage = "_Floors", ThisKey = "Id", OtherKey = "BuildingId")]
        public EntitySet<Floor> Floors { get => _Floors; set => _Floors.Assign(value); }
    }
}
