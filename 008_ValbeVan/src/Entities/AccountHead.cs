/*
 * LINQ to SQL mapping of dbo.AccountHeads: a key generated by the database on insert, and a
 * description.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.AccountHeads")]
    public class AccountHead
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int AccountHeadId { get; set; }

        [Column]
        public string Description { get; set; }
    }
}
