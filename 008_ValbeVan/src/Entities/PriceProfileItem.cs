using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PriceProfileItems")]
    public class PriceProfileItem
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PriceProfileItemId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column]
        public int ProductId { get; set; }

        [Column]
        public string Profile { get; set; }

        [Column]
        public int ProfileId { get; set; }

        [Column]
        public string Tags { get; set; }
    }
}
