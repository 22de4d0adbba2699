/*
 * Maps dbo.LabReferences, a described reference range whose bounds are kept as strings.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.LabReferences")]
    public class LabReference
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Bounds are text, so Range joins them as written: MinValue "3.5" and MaxValue "5.0" give
        /// "3.5 - 5.0", and a null bound leaves that side empty.
        /// </summary>
        [Column]
        public string MaxValue { get; set; }

        [Column]
        public string MinValue { get; set; }

        // The reference range, from its bounds.
        public string Range => $"{MinValue} - {MaxValue}";
    }
}
