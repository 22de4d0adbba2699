/*
 * Maps dbo.Genders, an id and a description; ToString returns the description so a bound list
 * shows the text.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Genders")]
    public class Gender
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int GenderId { get; set; }

        [Column]
        public string Description { get; set; }

        public override string ToString() => Description;
    }
}
