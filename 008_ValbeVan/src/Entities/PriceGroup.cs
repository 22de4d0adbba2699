/*
 * Maps dbo.PriceGroups with only its database-generated key and nothing else.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PriceGroups")]
    public class PriceGroup
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PriceGroupId { get; set; }
    }
}
