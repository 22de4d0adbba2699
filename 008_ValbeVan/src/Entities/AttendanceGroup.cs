/*
 * Maps one attendance group row for LINQ to SQL and links it to its schedules and payroll staff
 * through two EntitySets. Each set's attach/detach callbacks set the back-reference on the child.
 * The shift flags, the Shifts list and GetChargesPerHour all read the loaded AttendanceSchedules,
 * so they reflect whatever schedules the set holds at the time of the call. Each mapped setter
 * does nothing when the value is unchanged; otherwise it raises PropertyChanging, stores the
 * value, then raises PropertyChanged naming the property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using System.Linq;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.AttendanceGroups")]
    public class AttendanceGroup : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// One shared args instance with an empty property name serves every PropertyChanging
        /// event, so listeners learn that something is changing but not which property.
        /// </summary>
        private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        private int _GroupId;
        private string _Description;
        private DateTime _UpdatedOn;
        private string _UpdatedBy;
        private int _MinutesOfGrace;
        private int _NoOfSundays;
        private int _NoOfSaturdays;
        private EntitySet<AttendanceSchedule> _AttendanceSchedules;
        private EntitySet<PayrollStaff> _PayrollStaffs;

        /// <summary>
        /// Display text built from the grace minutes, e.g. 10 gives "10 Minutes".
        /// </summary>
        public string MinutesOfGraceDescription => $"{MinutesOfGrace} Minutes";
        /// <summary>
        /// True when at least one schedule carries the Morning shift id; Afternoon and Night apply
        /// the same test to their own ids.
        /// </summary>
        public bool Morning => AttendanceSchedules.Count(x => x.ShiftId == (int)ValbeVan.Common.Enums.Shifts.Morning) > 0;
        public bool Afternoon => AttendanceSchedules.Count(x => x.ShiftId == (int)ValbeVan.Common.Enums.Shifts.Afternoon) > 0;
        public bool Night => AttendanceSchedules.Count(x => x.ShiftId == (int)ValbeVan.Common.Enums.Shifts.Night) > 0;

        /// <summary>
        /// Casts each schedule's ShiftId to the enum and drops repeats, so morning schedules on
        /// five weekdays yield Morning once.
        /// </summary>
        public IEnumerable<Shifts> Shifts => AttendanceSchedules.Select(x => (Shifts)x.ShiftId).Distinct();

        /// <summary>
        /// Divides the allowance by an hour count built from per-shift sums. Each shift's schedule
        /// hours are summed and 15 is added, even for a shift with no schedules. Example: morning 8
        /// h, afternoon 8 h and no night give 23, 23 and 15; the Morning &amp;&amp; Afternoon
        /// branch divides by (23+23)*2 = 92, so an allowance of 920 becomes 10.
        /// </summary>
        public decimal GetChargesPerHour(decimal netAllowance)
        {
            var morningHours = AttendanceSchedules.Where(x => x.ShiftId == (int)ValbeVan.Common.Enums.Shifts.Morning).Sum(x => x.Hours) + 15;
            var afternoonHours = AttendanceSchedules.Where(x => x.ShiftId == (int)ValbeVan.Common.Enums.Shifts.Afternoon).Sum(x => x.Hours) + 15;
            var nightHours = AttendanceSchedules.Where(x => x.ShiftId == (int)ValbeVan.Common.Enums.Shifts.Night).Sum(x => x.Hours) + 15;
            // The three-shift case must be tested first, because each two-shift test below is also
            // true when all three shifts exist; here the morning figure is added twice.
            if (Morning && Afternoon && Night)
            {
                return netAllowance / (decimal)(morningHours + afternoonHours + nightHours + morningHours);
            }

            if (Morning && Afternoon)
            {
                return netAllowance / (decimal)((morningHours + afternoonHours) * 2);
            }

            if (Morning && Night)
            {
                return netAllowance / (decimal)((morningHours + nightHours) * 2);
            }

            if (Afternoon && Night)
            {
                return netAllowance / (decimal)((afternoonHours + nightHours) * 2);
            }

            // Reached with one shift or none; with no schedules at all the denominator is
            // (15+15+15)*4 = 180, not zero.
            return netAllowance / (decimal)((morningHours + afternoonHours + nightHours) * 4);
        }

        public override string ToString() => Description;

        /// <summary>
        /// The callbacks passed here run when an entity is added to or removed from each set,
        /// keeping the child's AttendanceGroup reference in step with the collection.
        /// </summary>
        public AttendanceGroup()
        {
            _AttendanceSchedules = new EntitySet<AttendanceSchedule>(attach_AttendanceSchedules, detach_AttendanceSchedules);
            _PayrollStaffs = new EntitySet<PayrollStaff>(attach_PayrollStaffs, detach_PayrollStaffs);
        }

        /// <summary>
        /// Identity primary key: the database assigns the value and AutoSync.OnInsert copies it
        /// back into this field after an insert.
        /// </summary>
        [Column(Storage = "_GroupId", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int GroupId
        {
            get => _GroupId;
            set
            {
                if (_GroupId != value)
                {
                    SendPropertyChanging();
                    _GroupId = value;
                    SendPropertyChanged("GroupId");
                }
            }
        }

        [Column(Storage = "_Description", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Description
        {
            get => _Description;
            set
            {
                if (_Description != value)
                {
                    SendPropertyChanging();
                    _Description = value;
                    SendPropertyChanged("Description");
                }
            }
        }

        [Column(Storage = "_UpdatedOn", DbType = "DateTime NOT NULL")]
        public DateTime UpdatedOn
        {
            get => _UpdatedOn;
            set
            {
                if (_UpdatedOn != value)
                {
                    SendPropertyChanging();
                    _UpdatedOn = value;
                    SendPropertyChanged("UpdatedOn");
                }
            }
        }

        [Column(Storage = "_UpdatedBy", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string UpdatedBy
        {
            get => _UpdatedBy;
            set
            {
                if (_UpdatedBy != value)
                {
                    SendPropertyChanging();
                    _UpdatedBy = value;
                    SendPropertyChanged("UpdatedBy");
                }
            }
        }

        [Column(Storage = "_MinutesOfGrace", DbType = "Int NOT NULL")]
        public int MinutesOfGrace
        {
            get => _MinutesOfGrace;
            set
            {
                if (_MinutesOfGrace != value)
                {
                    SendPropertyChanging();
                    _MinutesOfGrace = value;
                    SendPropertyChanged("MinutesOfGrace");
                }
            }
        }

        [Column(Storage = "_NoOfSundays", DbType = "Int NOT NULL")]
        public int NoOfSundays
        {
            get => _NoOfSundays;
            set
            {
                if (_NoOfSundays != value)
                {
                    SendPropertyChanging();
                    _NoOfSundays = value;
                    SendPropertyChanged("NoOfSundays");
                }
            }
        }

        [Column(Storage = "_NoOfSaturdays", DbType = "Int NOT NULL")]
        public int NoOfSaturdays
        {
            get => _NoOfSaturdays;
            set
            {
                if (_NoOfSaturdays != value)
                {
                    SendPropertyChanging();
                    _NoOfSaturdays = value;
                    SendPropertyChanged("NoOfSaturdays");
                }
            }
        }

        [Association(Name = "AttendanceGroup_AttendanceSchedule", Storage = "_AttendanceSchedules", ThisKey = "GroupId", OtherKey = "GroupId")]
        public EntitySet<AttendanceSchedule> AttendanceSchedules
        {
            get => _AttendanceSchedules;
            // Assign replaces the contents of the existing set instead of swapping the instance,
            // so the attach/detach callbacks wired in the constructor stay in effect.
            set => _AttendanceSchedules.Assign(value);
        }

        [Association(Name = "AttendanceGroup_PayrollStaff", Storage = "_PayrollStaffs", ThisKey = "GroupId", OtherKey = "GroupId")]
        public EntitySet<PayrollStaff> PayrollStaffs
        {
            get => _PayrollStaffs;
            set => _PayrollStaffs.Assign(value);
        }

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Signals a change on this group before the child is pointed here; the child's
        /// AttendanceGroup setter then copies this GroupId into its own field.
        /// </summary>
        private void attach_AttendanceSchedules(AttendanceSchedule entity)
        {
            SendPropertyChanging();
            entity.AttendanceGroup = this;
        }

        /// <summary>
        /// Clearing the reference makes the schedule's setter reset its GroupId to 0.
        /// </summary>
        private void detach_AttendanceSchedules(AttendanceSchedule entity)
        {
            SendPropertyChanging();
            entity.AttendanceGroup = null;
        }

        private void attach_PayrollStaffs(PayrollStaff entity)
        {
            SendPropertyChanging();
            entity.AttendanceGroup = this;
        }

        private void detach_PayrollStaffs(PayrollStaff entity)
        {
            SendPropertyChanging();
            entity.AttendanceGroup = null;
        }
    }
}
