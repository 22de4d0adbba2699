/*
 * Maps dbo.PriceProfiles: a named pricing profile with a mode, a rate and a manual flag.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.PriceProfiles")]
    public class PriceProfile
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int ProfileId { get; set; }

        [Column]
        public int CorrespondingId { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Lets anything that formats the profile as text show its Description.
        /// </summary>
        public override string ToString() => Description;

        [Column]
        public bool IsManual { get; set; }

        [Column]
        public int ModeId { get; set; }

        [Column]
        public int Pricing { get; set; }

        /// <summary>
        /// Not a column, so LINQ to SQL neither loads nor saves it; it stays null until code
        /// assigns a list.
        /// </summary>
        public global::System.Collections.Generic.List<ValbeVan.Entities.PriceProfileItem> Products { get; set; }

        [Column]
        public double Rate { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public string UpdatedBy { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }
    }
}
