/*
 * Maps dbo.Infractions, an infraction recorded against a staff member with its date, value, type
 * and status, plus optional review and resolution details. The review and resolution columns are
 * nullable, so a row can be saved before either step. The Staff setter keeps Staff.Infractions and
 * StaffId in step with the assigned staff member.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Infractions")]
    public class Infraction
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public bool Notified { get; set; }

        [Column]
        public string Remarks { get; set; }

        [Column]
        public int? ResolveId { get; set; }

        [Column]
        public string ResolvedBy { get; set; }

        [Column]
        public DateTime? ResolvedOn { get; set; }

        [Column]
        public string ReviewedBy { get; set; }

        [Column]
        public int? ReviewedId { get; set; }

        [Column]
        public DateTime? ReviewedOn { get; set; }

        [Column]
        public int StaffId { get; set; }

        /// <summary>
        /// Binds this enum property to the column StatusId; LINQ to SQL converts between the stored
        /// number and the enum.
        /// </summary>
        [Column(Name = "StatusId")]
        public global::ValbeVan.Common.Enums.InfractionStatus Status { get; set; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public string UniversalId { get; set; }

        [Column]
        public int UserId { get; set; }

        [Column]
        public decimal Value { get; set; }

        private EntityRef<Staff> _Staff;
        [Association(Storage = "_Staff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public Staff Staff
        {
            get => _Staff.Entity;
            set
            {
                var previous = _Staff.Entity;
                // HasLoadedOrAssignedValue lets a first null assignment run, so StaffId becomes 0
                // on a fresh row.
                if (previous == value && _Staff.HasLoadedOrAssignedValue) return;
                // Clearing before Remove means a remove handler that assigns null back re-enters,
                // sees null on both sides and returns.
                _Staff.Entity = null;
                previous?.Infractions.Remove(this);
                _Staff.Entity = value;
                value?.Infractions.Add(this);
                // e.g. moving from staff 2 to staff 6 removes this row from 2's Infractions, adds
                // it to 6's and sets StaffId to 6.
                StaffId = value?.StaffId ?? default(int);
            }
        }
    }
}
