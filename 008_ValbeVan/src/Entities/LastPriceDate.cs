/*
 * Maps dbo.LastPriceDates, whose text key column Id is read as LastPriceDateId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.LastPriceDates")]
    public class LastPriceDate
    {
        [Column(Name = "Id", IsPrimaryKey = true)]
        public string LastPriceDateId { get; set; }
    }
}
