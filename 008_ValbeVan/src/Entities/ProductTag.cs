/*
 * Maps dbo.ProductTags, which gives a product a custom tag item through ProductId and TagItemId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ProductTags")]
    public class ProductTag
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ProductTagId { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public int TagItemId { get; set; }

        private EntityRef<CustomTagItem> _CustomTagItem;
        /// <summary>
        /// The setter stores only the reference: TagItemId is not changed and nothing is added on
        /// the tag item's side.
        /// </summary>
        [Association(Storage = "_CustomTagItem", ThisKey = "TagItemId", OtherKey = "Id", IsForeignKey = true)]
        public CustomTagItem CustomTagItem { get => _CustomTagItem.Entity; set => _CustomTagItem.Entity = value; }

        private EntityRef<Product> _Product;
        [Association(Storage = "_Product", ThisKey = "ProductId", OtherKey = "ProductId", IsForeignKey = true)]
        public Product Product
        {
            get => _Product.Entity;
            // Moves the row between the products' ProductTags sets and copies the new id into
            // ProductId, or 0 when null. The stored reference is nulled first, so a re-entrant
            // null set returns early.
            set
            {
                var previous = _Product.Entity;
                if (previous == value && _Product.HasLoadedOrAssignedValue) return;
                _Product.Entity = null;
                previous?.ProductTags.Remove(this);
                _Product.Entity = value;
                value?.ProductTags.Add(this);
                ProductId = value?.ProductId ?? default(int);
            }
        }
    }
}
