using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PriceProfileItems")]
    public class PriceProfileItem
    {
        /// <summary>
        /// The PriceProfileProducts row of the product, 0 where the profile covers it by its mode: the row is
        /// keyed by ProfileId and ProductId.
        /// </summary>
        [Column]
        public int PriceProfileItemId { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public decimal Price { get; set; }

        [Column(IsPrimaryKey = true)]
        public int ProductId { get; set; }

        [Column]
        public string Profile { get; set; }

        [Column(IsPrimaryKey = true)]
        public int ProfileId { get; set; }

        [Column]
        public string Tags { get; set; }
    }
}
