using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.vw_Transactions")]
    public class Transaction
    {
        [Column]
        public int JournalId { get; set; }

        [Column]
        public string Tags { get; set; }
    }
}
