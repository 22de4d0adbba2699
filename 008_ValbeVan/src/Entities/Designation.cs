/*
 * Maps a staff designation and the staff who hold it; it is shown by its Description wherever
 * ToString is used.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Designations")]
    public class Designation
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int DesignationId { get; set; }

        [Column]
        public string Description { get; set; }

        public override string ToString() => Description;

        [Column]
        public string UniversalId { get; set; }

        public Designation()
        {
            // The callbacks set or clear each Staff's Designation when that staff member is added
            // to or removed from this set, so the two sides stay matched.
            _Staffs = new EntitySet<Staff>(x => x.Designation = this, x => x.Designation = null);
        }

        private EntitySet<Staff> _Staffs;
        [Association(Storage = "_Staffs", ThisKey = "DesignationId", OtherKey = "DesignationId")]
        public EntitySet<Staff> Staffs { get => _Staffs; set => _Staffs.Assign(value); }
    }
}
