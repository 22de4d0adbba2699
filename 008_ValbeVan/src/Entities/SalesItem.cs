/*
 * Maps a row of dbo.SalesItems, a product or service listed for sale with its code, description
 * and tags.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SalesItems")]
    public class SalesItem
    {
        /// <summary>
        /// The product's or the service's id: with ItemType the key.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        public override string ToString() => Description;

        /// <summary>
        /// ItemType is the second key column, so one Id may appear once per item type.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public global::ValbeVan.Common.Enums.SalesItemType ItemType { get; set; }

        [Column]
        public string Tags { get; set; }
    }
}
