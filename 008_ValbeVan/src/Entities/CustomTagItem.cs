/*
 * Maps one value that a custom tag offers, which shows as its Description anywhere the object is
 * turned into text.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.CustomTagItems")]
    public class CustomTagItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Anything that displays the object through ToString shows the description, and a null
        /// description shows as nothing.
        /// </summary>
        public override string ToString() => Description;

        [Column]
        public int TagId { get; set; }

        [Column]
        public string UniversalId { get; set; }

        private EntityRef<CustomTag> _CustomTag;
        [Association(Storage = "_CustomTag", ThisKey = "TagId", OtherKey = "Id", IsForeignKey = true)]
        public CustomTag CustomTag
        {
            get => _CustomTag.Entity;
            set
            {
                var previous = _CustomTag.Entity;
                // Adding to a tag's CustomTagItems fires the set's callback, which calls this
                // setter again with the same tag; the reference is already assigned, so this
                // return ends that loop.
                if (previous == value && _CustomTag.HasLoadedOrAssignedValue) return;
                _CustomTag.Entity = null;
                previous?.CustomTagItems.Remove(this);
                _CustomTag.Entity = value;
                value?.CustomTagItems.Add(this);
                // TagId follows the tag's Id, so an unsaved tag (Id 0) or null gives 0.
                TagId = value?.Id ?? default(int);
            }
        }
    }
}
