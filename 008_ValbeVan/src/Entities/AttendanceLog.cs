/*
 * Maps one attendance log row for LINQ to SQL: a staff id, a time and an entry timestamp, with
 * change notifications on every mapped property. Each setter is skipped when the value is
 * unchanged. Otherwise it raises PropertyChanging, stores the value, then raises PropertyChanged
 * naming the property.
 */
using System;
using System.ComponentModel;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.AttendanceLogs")]
    public class AttendanceLog : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        private int _Id;
        private string _StaffId;
        private DateTime _Time;
        private DateTime _EnteredOn;

        /// <summary>
        /// Identity primary key: the database generates it and AutoSync.OnInsert writes it back
        /// here after an insert.
        /// </summary>
        [Column(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get => _Id;
            set
            {
                if (_Id != value)
                {
                    SendPropertyChanging();
                    _Id = value;
                    SendPropertyChanged("Id");
                }
            }
        }

        /// <summary>
        /// Required text key of at most ten characters.
        /// </summary>
        [Column(Storage = "_StaffId", DbType = "VarChar(10) NOT NULL", CanBeNull = false)]
        public string StaffId
        {
            get => _StaffId;
            set
            {
                if (_StaffId != value)
                {
                    SendPropertyChanging();
                    _StaffId = value;
                    SendPropertyChanged("StaffId");
                }
            }
        }

        /// <summary>
        /// Time and EnteredOn are separate required columns; each setter stores whatever it gets,
        /// and nothing here checks one against the other.
        /// </summary>
        [Column(Storage = "_Time", DbType = "DateTime NOT NULL")]
        public DateTime Time
        {
            get => _Time;
            set
            {
                if (_Time != value)
                {
                    SendPropertyChanging();
                    _Time = value;
                    SendPropertyChanged("Time");
                }
            }
        }

        [Column(Storage = "_EnteredOn", DbType = "DateTime NOT NULL")]
        public DateTime EnteredOn
        {
            get => _EnteredOn;
            set
            {
                if (_EnteredOn != value)
                {
                    SendPropertyChanging();
                    _EnteredOn = value;
                    SendPropertyChanged("EnteredOn");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            // Uses one shared args object with an empty name, so handlers cannot tell which
            // property is changing.
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        protected virtual void SendPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
