using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.SalesItems")]
    public class SalesItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public global::ValbeVan.Common.Enums.SalesItemType ItemType { get; set; }

        [Column]
        public string Tags { get; set; }
    }
}
