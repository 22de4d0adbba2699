/*
 * Maps UserPriceProfiles rows by a database-generated key only; no other column is mapped.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.UserPriceProfiles")]
    public class UserPriceProfile
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int UserPriceProfileId { get; set; }
    }
}
