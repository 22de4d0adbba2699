/*
 * Maps a row of dbo.StaffScores: a dated entry for one staff member with credit and debit counts
 * and values, a reference and approval details. The Staff setter moves the score between staff
 * members' StaffScores sets and copies the StaffId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StaffScores")]
    public class StaffScore
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public bool Approved { get; set; }

        [Column]
        public string ApprovedBy { get; set; }

        /// <summary>
        /// ApprovedOn is nullable, so an unapproved score can carry NULL; Approved and ApprovedBy
        /// are separate columns.
        /// </summary>
        [Column]
        public DateTime? ApprovedOn { get; set; }

        [Column]
        public int CreditCount { get; set; }

        [Column]
        public int CreditValue { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int DebitCount { get; set; }

        [Column]
        public int DebitValue { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public string Ref { get; set; }

        [Column]
        public int StaffId { get; set; }

        private EntityRef<Staff> _Staff;
        [Association(Storage = "_Staff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public Staff Staff
        {
            get => _Staff.Entity;
            set
            {
                var previous = _Staff.Entity;
                // Returns if the staff member is unchanged and already assigned, so repeat
                // assignments move nothing.
                if (previous == value && _Staff.HasLoadedOrAssignedValue) return;
                _Staff.Entity = null;
                previous?.StaffScores.Remove(this);
                _Staff.Entity = value;
                value?.StaffScores.Add(this);
                StaffId = value?.StaffId ?? default(int);
            }
        }
    }
}
