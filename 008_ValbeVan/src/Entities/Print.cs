/*
 * Maps dbo.Prints with only its database-generated key and no other columns.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Prints")]
    public class Print
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int PrintId { get; set; }
    }
}
