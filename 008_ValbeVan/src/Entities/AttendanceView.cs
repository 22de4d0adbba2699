/*
 * Maps each row of the vw_Attendance database view onto a plain LINQ to SQL object that holds a
 * staff member's identifiers, names, two status flags and one TimeIn and TimeOut pair. Setters
 * store a value only when it differs from the current one, and they raise no events, so the class
 * does no change tracking of its own. Duration and DurationString work out the time between TimeIn
 * and TimeOut on every read; nothing derived is stored.
 */
namespace ValbeVan.Entities
{
    using System;
    using System.Data.Linq.Mapping;

    /// <summary>
    /// No member is marked IsPrimaryKey, so LINQ to SQL can read these rows but gives them no
    /// identity to track or update by.
    /// </summary>
    [Table(Name="dbo.vw_Attendance")]
    public class AttendanceView
    {
        /// <summary>
        /// Backing fields named in each Column attribute's Storage, so LINQ to SQL fills them
        /// directly when it materialises a row and skips the setters.
        /// </summary>
        private int _StaffId;
        private string _AttendanceId;
        private string _FirstName;
        private string _LastName;
        private string _FullName;
        private DateTime _TimeIn;
        private DateTime _TimeOut;
        private bool _Active;
        private bool _Disengaged;

        [Column(Storage="_StaffId", DbType="Int NOT NULL")]
        public int StaffId
        {
            get
            {
                return this._StaffId;
            }
            set
            {
                if (this._StaffId != value)
                {
                    this._StaffId = value;
                }
            }
        }

        [Column(Storage="_AttendanceId", DbType="VarChar(10)", CanBeNull=false)]
        public string AttendanceId
        {
            get
            {
                return this._AttendanceId;
            }
            set
            {
                if (this._AttendanceId != value)
                {
                    this._AttendanceId = value;
                }
            }
        }

        [Column(Storage="_FirstName", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string FirstName
        {
            get
            {
                return this._FirstName;
            }
            set
            {
                if (this._FirstName != value)
                {
                    this._FirstName = value;
                }
            }
        }

        [Column(Storage="_LastName", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string LastName
        {
            get
            {
                return this._LastName;
            }
            set
            {
                if (this._LastName != value)
                {
                    this._LastName = value;
                }
            }
        }

        /// <summary>
        /// The 101-character width is the two 50-character name columns plus one more character.
        /// </summary>
        [Column(Storage="_FullName", DbType="VarChar(101)", CanBeNull=false)]
        public string FullName
        {
            get
            {
                return this._FullName;
            }
            set
            {
                if (this._FullName != value)
                {
                    this._FullName = value;
                }
            }
        }

        /// <summary>
        /// The field is a non-nullable DateTime, so a row is read into it only when the view
        /// returns a value for this column.
        /// </summary>
        [Column(Storage="_TimeIn", DbType="DateTime")]
        public DateTime TimeIn
        {
            get
            {
                return this._TimeIn;
            }
            set
            {
                if (this._TimeIn != value)
                {
                    this._TimeIn = value;
                }
            }
        }

        [Column(Storage="_TimeOut", DbType="DateTime")]
        public DateTime TimeOut
        {
            get
            {
                return this._TimeOut;
            }
            set
            {
                if (this._TimeOut != value)
                {
                    this._TimeOut = value;
                }
            }
        }

        [Column(Storage="_Active", DbType="Bit NOT NULL")]
        public bool Active
        {
            get
            {
                return this._Active;
            }
            set
            {
                if (this._Active != value)
                {
                    this._Active = value;
                }
            }
        }

        [Column(Storage="_Disengaged", DbType="Bit NOT NULL")]
        public bool Disengaged
        {
            get
            {
                return this._Disengaged;
            }
            set
            {
                if (this._Disengaged != value)
                {
                    this._Disengaged = value;
                }
            }
        }

        /// <summary>
        /// Recomputed on every read as TimeOut minus TimeIn. If TimeOut is earlier than TimeIn, the
        /// span is negative.
        /// </summary>
        public TimeSpan Duration
        {
            get
            {
                return this.TimeOut.Subtract(this.TimeIn);
            }
        }

        public string DurationString
        {
            get
            {
                // Example: TimeIn 08:15 and TimeOut 17:45 give 09:30:00, which prints as "9hrs
                // 30mins". Hours is the hour component (0 to 23), not TotalHours, so a 25-hour
                // span prints as "1hrs 0mins". Minutes is already 0 to 59, so the modulo leaves it
                // as it is.
                TimeSpan duration = this.Duration;
                return string.Format("{0}hrs {1}mins", duration.Hours, duration.Minutes % 60);
            }
        }
    }
}
