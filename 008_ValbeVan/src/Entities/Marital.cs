/*
 * Maps dbo.Maritals, a marital status with a description.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Maritals")]
    public class Marital
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int MaritalId { get; set; }

        [Column]
        public string Description { get; set; }

        /// <summary>
        /// Controls that call ToString show the description, which may be null.
        /// </summary>
        public override string ToString() => Description;
    }
}
