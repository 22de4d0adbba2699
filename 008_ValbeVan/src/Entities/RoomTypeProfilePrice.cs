/*
 * Maps a row of dbo.RoomTypeProfilePrices: a price for one room type under one price profile. The
 * RoomType link keeps the room type's RoomTypeProfilePrices set and RoomTypeId in step, while the
 * PriceProfile link stores only the reference.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RoomTypeProfilePrices")]
    public class RoomTypeProfilePrice
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProfileId { get; set; }

        [Column]
        public int RoomTypeId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        private EntityRef<PriceProfile> _PriceProfile;
        /// <summary>
        /// Setting PriceProfile changes neither ProfileId nor anything on the profile.
        /// </summary>
        [Association(Storage = "_PriceProfile", ThisKey = "ProfileId", OtherKey = "ProfileId", IsForeignKey = true)]
        public PriceProfile PriceProfile { get => _PriceProfile.Entity; set => _PriceProfile.Entity = value; }

        private EntityRef<RoomType> _RoomType;
        [Association(Storage = "_RoomType", ThisKey = "RoomTypeId", OtherKey = "Id", IsForeignKey = true)]
        public RoomType RoomType
        {
            get => _RoomType.Entity;
            set
            {
                var previous = _RoomType.Entity;
                // Returns when nothing changes; this also stops the re-entry when RoomType's set
                // callback assigns this row back.
                if (previous == value && _RoomType.HasLoadedOrAssignedValue) return;
                _RoomType.Entity = null;
                previous?.RoomTypeProfilePrices.Remove(this);
                _RoomType.Entity = value;
                value?.RoomTypeProfilePrices.Add(this);
                // RoomTypeId becomes the new type's Id, or 0 when cleared.
                RoomTypeId = value?.Id ?? default(int);
            }
        }
    }
}
