/*
 * Maps dbo.JournalAssists, a dated amount and count recorded against one journal and one staff
 * member, with a code and a StaffScoreType stored as an enum column. Its Journal and Staff setters
 * each keep the parent's JournalAssists collection and the matching foreign-key column in step
 * with the object assigned.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.JournalAssists")]
    public class JournalAssist
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int JournalAssistId { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public int Count { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public int JournalId { get; set; }

        [Column]
        public int StaffId { get; set; }

        /// <summary>
        /// LINQ to SQL converts between the stored column and StaffScoreType.
        /// </summary>
        [Column]
        public global::ValbeVan.Common.Enums.StaffScoreType Type { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Stops when unchanged; HasLoadedOrAssignedValue lets a first null assignment run,
                // so JournalId becomes 0.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                // Clearing before Remove means a remove handler that assigns null back re-enters,
                // sees null on both sides and returns.
                _Journal.Entity = null;
                previous?.JournalAssists.Remove(this);
                _Journal.Entity = value;
                value?.JournalAssists.Add(this);
                // e.g. moving from journal 4 to 8 removes the row from 4's JournalAssists, adds it
                // to 8's and sets JournalId to 8.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        private EntityRef<Staff> _Staff;
        /// <summary>
        /// Same steps for Staff, with StaffId mirroring the staff member's key or 0 when null.
        /// </summary>
        [Association(Storage = "_Staff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public Staff Staff
        {
            get => _Staff.Entity;
            set
            {
                var previous = _Staff.Entity;
                if (previous == value && _Staff.HasLoadedOrAssignedValue) return;
                _Staff.Entity = null;
                previous?.JournalAssists.Remove(this);
                _Staff.Entity = value;
                value?.JournalAssists.Add(this);
                // e.g. reassigning from staff 3 to staff 5 moves the row between their
                // JournalAssists and sets StaffId to 5.
                StaffId = value?.StaffId ?? default(int);
            }
        }
    }
}
