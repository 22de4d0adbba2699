using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Consents")]
    public class Consent
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ConsentId { get; set; }

        [Column]
        public Binary Bin { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public bool DateManipulated { get; set; }

        public global::ValbeVan.Permit.Models.License Details { get; set; }

        [Column]
        public bool IsValid { get; set; }

        [Column]
        public string Serial { get; set; }
    }
}
