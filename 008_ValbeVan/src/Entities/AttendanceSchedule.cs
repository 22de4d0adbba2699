/*
 * Maps one weekly schedule entry, keyed by group, shift and weekday, with its planned time in and
 * time out, and compares it with actual clock times. SetActualLogs stores a date and the actual in
 * and out times in unmapped properties. The expected times, differences and actual minutes are
 * computed from these on every read, so SetActualLogs must be called first or they work from
 * DateTime's default. Night shifts end on the day after they start, and both Hours and
 * ExpectedTimeOut account for that. The AttendanceGroup association keeps GroupId and the group's
 * AttendanceSchedules set in step.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.AttendanceSchedules")]
    public class AttendanceSchedule : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        private int _GroupId;
        private int _ShiftId;
        private int _WeedDayId;
        private TimeSpan _TimeIn;
        private TimeSpan _TimeOut;
        private EntityRef<AttendanceGroup> _AttendanceGroup;

        public Shifts Shift
        {
            get => (Shifts)ShiftId;
            set => ShiftId = (int)value;
        }
        /// <summary>
        /// These three carry no Column attribute, so they are not persisted; they are set only
        /// through SetActualLogs.
        /// </summary>
        public DateTime Currentdate { get; private set; }
        public DateTime ActualTimeIn { get; private set; }
        public DateTime ActualTimeOut { get; private set; }
        /// <summary>
        /// Planned length in hours, found by pinning TimeIn and TimeOut to fixed dates. A night
        /// shift's TimeOut goes on the next day, so 22:00 to 06:00 gives 2 Jan 06:00 minus 1 Jan
        /// 22:00 = 8.
        /// </summary>
        public double Hours
        {
            get
            {
                if (Shift == Shifts.Night)
                    return Convert.ToDateTime($"02/Jan/2000 {TimeOut}")
                        .Subtract(Convert.ToDateTime($"01/Jan/2000 {TimeIn}")).TotalHours;
                return Convert.ToDateTime($"01/Jan/2000 {TimeOut}")
                    .Subtract(Convert.ToDateTime($"01/Jan/2000 {TimeIn}")).TotalHours;
            }
        }
        /// <summary>
        /// Formats the date part of Currentdate, appends TimeIn and parses the result back into a
        /// DateTime.
        /// </summary>
        public DateTime ExpectedTimeIn => Convert.ToDateTime($"{Currentdate:dd-MMM-yyy} {TimeIn}");
        /// <summary>
        /// For a night shift the date moves one day forward, e.g. Currentdate 5 Mar with TimeOut
        /// 06:00 expects 6 Mar 06:00.
        /// </summary>
        public DateTime ExpectedTimeOut =>
            Convert.ToDateTime($"{(Shift == Shifts.Night ? Currentdate.AddDays(1) : Currentdate):dd-MMM-yyy} {TimeOut}");
        /// <summary>
        /// Absolute minutes, so early and late count alike: an expected 08:00 with an actual 07:48
        /// or 08:12 gives 12 either way.
        /// </summary>
        public double TimeInDifference => Math.Abs(ActualTimeIn.Subtract(ExpectedTimeIn).TotalMinutes);
        public double TimeOutDifference => Math.Abs(ActualTimeOut.Subtract(ExpectedTimeOut).TotalMinutes);
        /// <summary>
        /// Signed, unlike the two differences above.
        /// </summary>
        public double ActualMinutes => ActualTimeOut.Subtract(ActualTimeIn).TotalMinutes;
        public void SetActualLogs(DateTime currentDate, DateTime actualTimeIn, DateTime actualTimeOut)
        {
            Currentdate = currentDate;
            ActualTimeIn = actualTimeIn;
            ActualTimeOut = actualTimeOut;
        }

        public AttendanceSchedule()
        {
            _AttendanceGroup = default(EntityRef<AttendanceGroup>);
        }

        /// <summary>
        /// One of three key columns, with ShiftId and WeedDayId. Once the AttendanceGroup reference
        /// is loaded or assigned, changing the id directly throws, so a schedule is moved between
        /// groups through the association.
        /// </summary>
        [Column(Storage = "_GroupId", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int GroupId
        {
            get => _GroupId;
            set
            {
                if (_GroupId != value)
                {
                    if (_AttendanceGroup.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    SendPropertyChanging();
                    _GroupId = value;
                    SendPropertyChanged("GroupId");
                }
            }
        }

        [Column(Storage = "_ShiftId", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int ShiftId
        {
            get => _ShiftId;
            set
            {
                if (_ShiftId != value)
                {
                    SendPropertyChanging();
                    _ShiftId = value;
                    SendPropertyChanged("ShiftId");
                }
            }
        }

        [Column(Storage = "_WeedDayId", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int WeedDayId
        {
            get => _WeedDayId;
            set
            {
                if (_WeedDayId != value)
                {
                    SendPropertyChanging();
                    _WeedDayId = value;
                    SendPropertyChanged("WeedDayId");
                }
            }
        }

        [Column(Storage = "_TimeIn", DbType = "Time NOT NULL")]
        public TimeSpan TimeIn
        {
            get => _TimeIn;
            set
            {
                if (_TimeIn != value)
                {
                    SendPropertyChanging();
                    _TimeIn = value;
                    SendPropertyChanged("TimeIn");
                }
            }
        }

        [Column(Storage = "_TimeOut", DbType = "Time NOT NULL")]
        public TimeSpan TimeOut
        {
            get => _TimeOut;
            set
            {
                if (_TimeOut != value)
                {
                    SendPropertyChanging();
                    _TimeOut = value;
                    SendPropertyChanged("TimeOut");
                }
            }
        }

        /// <summary>
        /// Foreign-key side of the group link. On a change it first detaches from the previous
        /// group's set, then attaches to the new group. It copies the new group's GroupId straight
        /// into the field, bypassing the GroupId setter and its check; a null group sets GroupId to
        /// 0.
        /// </summary>
        [Association(Name = "AttendanceGroup_AttendanceSchedule", Storage = "_AttendanceGroup", ThisKey = "GroupId", OtherKey = "GroupId", IsForeignKey = true)]
        public AttendanceGroup AttendanceGroup
        {
            get => _AttendanceGroup.Entity;
            set
            {
                var previous = _AttendanceGroup.Entity;
                if (previous != value || !_AttendanceGroup.HasLoadedOrAssignedValue)
                {
                    SendPropertyChanging();
                    if (previous != null)
                    {
                        _AttendanceGroup.Entity = null;
                        previous.AttendanceSchedules.Remove(this);
                    }
                    _AttendanceGroup.Entity = value;
                    if (value != null)
                    {
                        value.AttendanceSchedules.Add(this);
                        _GroupId = value.GroupId;
                    }
                    else
                    {
                        _GroupId = 0;
                    }
                    SendPropertyChanged("AttendanceGroup");
                }
            }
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
    }
}
