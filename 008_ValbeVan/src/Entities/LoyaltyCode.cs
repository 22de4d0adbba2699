/*
 * Maps dbo.LoyaltyCodes, a generated id with a text code.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.LoyaltyCodes")]
    public class LoyaltyCode
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int LoyaltyCodeId { get; set; }

        /// <summary>
        /// Stored as given; nothing here checks its format or uniqueness.
        /// </summary>
        [Column]
        public string Code { get; set; }
    }
}
