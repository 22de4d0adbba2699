/*
 * Maps a dbo.BloodGroups lookup row; ToString returns Description, so bound lists show the group's
 * text.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.BloodGroups")]
    public class BloodGroup
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int BloodGroupId { get; set; }

        [Column]
        public string Description { get; set; }

        public override string ToString() => Description;
    }
}
