/*
 * Maps a category row from dbo.AssetCategories; ToString returns Description, so bound lists show
 * the category's text.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.AssetCategories")]
    public class AssetCategory
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        public override string ToString() => Description;
    }
}
