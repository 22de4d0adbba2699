using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Consents")]
    public class Consent
    {
        // Shared.SystemIdSQL inserts the one row as Consents (Id, Serial, Date) with Id 0
        [Column(IsPrimaryKey = true)]
        public int Id { get; set; }

        [Column]
        public Binary Bin { get; set; }

        [Column]
        public DateTime Date { get; set; }

        // Both follow from the licence read out of Bin (Licensing.Validate fills Details); nothing is stored
        public bool DateManipulated => Details != null && Details.Status == global::ValbeVan.Permit.LicenseStatus.DateManipulated;

        public global::ValbeVan.Permit.Models.License Details { get; set; }

        public bool IsValid => Details != null && Details.Status == global::ValbeVan.Permit.LicenseStatus.ValidLicense;

        [Column]
        public string Serial { get; set; }
    }
}
