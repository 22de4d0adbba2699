/*
 * Maps a TransactorTags row that attaches one custom tag item to one transactor. A row can be
 * built from an ObjectTag, and the Transactor setter keeps Transactor.TransactorTags and
 * TransactorId in step.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.TransactorTags")]
    public class TransactorTag
    {
        public TransactorTag()
        {
        }

        /// <summary>
        /// Copies tag.Id into TransactorId and tag.TagItemId into TagItemId; neither reference is
        /// assigned.
        /// </summary>
        public TransactorTag(ObjectTag tag)
        {
            TransactorId = tag.Id;
            TagItemId = tag.TagItemId;
        }

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int TransactorTagId { get; set; }

        [Column]
        public int TagItemId { get; set; }

        [Column]
        public int TransactorId { get; set; }

        private EntityRef<CustomTagItem> _CustomTagItem;
        [Association(Storage = "_CustomTagItem", ThisKey = "TagItemId", OtherKey = "Id", IsForeignKey = true)]
        public CustomTagItem CustomTagItem { get => _CustomTagItem.Entity; set => _CustomTagItem.Entity = value; }

        private EntityRef<Transactor> _Transactor;
        [Association(Storage = "_Transactor", ThisKey = "TransactorId", OtherKey = "TransactorId", IsForeignKey = true)]
        public Transactor Transactor
        {
            get => _Transactor.Entity;
            set
            {
                var previous = _Transactor.Entity;
                // When the Transactor.TransactorTags callback re-enters with the loaded value,
                // this returns. Otherwise the tag leaves the old set, joins the new one and copies
                // its key, 0 for null.
                if (previous == value && _Transactor.HasLoadedOrAssignedValue) return;
                _Transactor.Entity = null;
                previous?.TransactorTags.Remove(this);
                _Transactor.Entity = value;
                value?.TransactorTags.Add(this);
                TransactorId = value?.TransactorId ?? default(int);
            }
        }
    }
}
