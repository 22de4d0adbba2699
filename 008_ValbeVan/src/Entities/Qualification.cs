/*
 * Maps a qualification in dbo.Qualifications with its description, which ToString returns, and the
 * Staff rows whose QualificationId matches.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Qualifications")]
    public class Qualification
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int QualificationId { get; set; }

        [Column]
        public string Description { get; set; }

        public override string ToString() => Description;

        public Qualification()
        {
            // Adding a Staff to Staffs sets its Qualification to this one, and removing it sets
            // that to null, so both sides stay in step.
            _Staffs = new EntitySet<Staff>(x => x.Qualification = this, x => x.Qualification = null);
        }

        private EntitySet<Staff> _Staffs;
        [Association(Storage = "_Staffs", ThisKey = "QualificationId", OtherKey = "QualificationId")]
        public EntitySet<Staff> Staffs { get => _Staffs; set => _Staffs.Assign(value); }
    }
}
