/*
 * Maps dbo.ExpiringProducts with only its database-generated key, so a query reads nothing but
 * each row's id.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.ExpiringProducts")]
    public class ExpiringProduct
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ExpiringProductId { get; set; }
    }
}
