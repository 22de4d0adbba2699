using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RefundLogs")]
    public class RefundLog
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int RefundLogId { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int RefundId { get; set; }

        [Column]
        public int StatusId { get; set; }
    }
}
