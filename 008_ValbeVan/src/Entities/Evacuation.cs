/*
 * Maps one row of dbo.Evacuations for LINQ to SQL: an amount with who collected and entered it,
 * linked to one journal and one staff member. Purpose is a typed view over the stored PurposeId.
 * The Journal and Staff setters keep each parent's Evacuations collection and the matching
 * foreign-key column in step with the object assigned.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Evacuations")]
    public class Evacuation
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public decimal Amount { get; set; }

        [Column]
        public string CollectedBy { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public int JournalId { get; set; }

        /// <summary>
        /// Casts PurposeId to the enum and back with no range check, so a stored number the enum
        /// does not define comes through as an unnamed value; only PurposeId is a column.
        /// </summary>
        public global::ValbeVan.Common.Enums.EvacuationPurpose Purpose { get => (global::ValbeVan.Common.Enums.EvacuationPurpose)PurposeId; set => PurposeId = (int)value; }

        // The purpose's name (EvacuationPurpose, first-declared names).
        public string PurposeDescription => global::ValbeVan.Common.Extensions.EnumExtensions.GetName(Purpose);

        [Column]
        public int PurposeId { get; set; }

        [Column]
        public int StaffId { get; set; }

        private EntityRef<Journal> _Journal;
        [Association(Storage = "_Journal", ThisKey = "JournalId", OtherKey = "JournalId", IsForeignKey = true)]
        public Journal Journal
        {
            get => _Journal.Entity;
            set
            {
                var previous = _Journal.Entity;
                // Stops when the same journal is already in place. The HasLoadedOrAssignedValue
                // test lets a first assignment run even when it matches the default null, so
                // assigning null to a fresh object still sets JournalId to 0.
                if (previous == value && _Journal.HasLoadedOrAssignedValue) return;
                // Clearing the reference before removing this row from the old journal's
                // collection means any remove handler that sets Journal back to null re-enters
                // this setter, finds previous equal to value and returns at once.
                _Journal.Entity = null;
                previous?.Evacuations.Remove(this);
                _Journal.Entity = value;
                value?.Evacuations.Add(this);
                // Mirrors the new journal's key, or 0 when null; e.g. moving from journal 5 to
                // journal 9 removes this row from 5's Evacuations, adds it to 9's and leaves
                // JournalId = 9.
                JournalId = value?.JournalId ?? default(int);
            }
        }

        private EntityRef<Staff> _Staff;
        /// <summary>
        /// Same steps as Journal, keeping Staff.Evacuations and StaffId in step with the assigned
        /// staff member.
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
                previous?.Evacuations.Remove(this);
                _Staff.Entity = value;
                value?.Evacuations.Add(this);
                StaffId = value?.StaffId ?? default(int);
            }
        }
    }
}
