/*
 * Maps a custom tag and owns its selectable CustomTagItems. Type is an unmapped enum view over the
 * stored TypeId. The constructor wires the items set so that adding an item sets its CustomTag,
 * and that setter copies this tag's Id into the item's TagId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.CustomTags")]
    public class CustomTag
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public bool Multi { get; set; }

        public global::ValbeVan.Common.Enums.CustomTagType Type { get => (global::ValbeVan.Common.Enums.CustomTagType)TypeId; set => TypeId = (int)value; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string UniversalId { get; set; }

        public CustomTag()
        {
            // The add callback runs the item's CustomTag setter, which adds the item to this set
            // again only if its reference differs.
            _CustomTagItems = new EntitySet<CustomTagItem>(x => x.CustomTag = this, x => x.CustomTag = null);
        }

        private EntitySet<CustomTagItem> _CustomTagItems;
        [Association(Storage = "_CustomTagItems", ThisKey = "Id", OtherKey = "TagId")]
        public EntitySet<CustomTagItem> CustomTagItems { get => _CustomTagItems; set => _CustomTagItems.Assign(value); }
    }
}
