/*
 * Maps the dbo.RoomLogs table for LINQ to SQL reading and writing, with a many-to-one link to Room
 * through RoomId. Setters raise changing and changed events so a DataContext can track edits. The
 * Room setter keeps the Room's RoomLogs collection and RoomId in step with the reference.
 */
using System;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.RoomLogs")]
    public class RoomLog : INotifyPropertyChanging, INotifyPropertyChanged
    {
        #region Properties 

        private int _Id;

        /// <summary>
        /// Id is an identity column the database assigns on insert; AutoSync.OnInsert makes LINQ to
        /// SQL copy the generated value back after SubmitChanges, so a new RoomLog reads 0 until
        /// then.
        /// </summary>
        [Column(Storage = "_Id", AutoSync = AutoSync.OnInsert, DbType = "Int NOT NULL IDENTITY", IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id
        {
            get { return _Id; }
            set
            {
                if (_Id != value)
                {
                    this.SendPropertyChanging();
                    this._Id = value;
                    this.SendPropertyChanged("Id");
                }
            }
        }

        private int _RoomId;

        [Column(Storage = "_RoomId", DbType = "Int NOT NULL")]
        public int RoomId
        {
            get { return _RoomId; }
            set
            {
                if (_RoomId != value)
                {
                    // With the Room reference loaded or assigned, RoomId has to stay equal to
                    // Room.Id, so a direct change throws; set Room instead.
                    if (this._Room.HasLoadedOrAssignedValue)
                        throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
                    this.SendPropertyChanging();
                    this._RoomId = value;
                    this.SendPropertyChanged("RoomId");
                }
            }
        }

        private string _Description;

        [Column(Storage = "_Description", DbType = "VarChar(50) NOT NULL", CanBeNull = false)]
        public string Description
        {
            get { return _Description; }
            set
            {
                if (_Description != value)
                {
                    this.SendPropertyChanging();
                    this._Description = value;
                    this.SendPropertyChanged("Description");
                }
            }
        }

        private System.DateTime _Date;

        [Column(Storage = "_Date", DbType = "DateTime NOT NULL")]
        public System.DateTime Date
        {
            get { return _Date; }
            set
            {
                if (_Date != value)
                {
                    this.SendPropertyChanging();
                    this._Date = value;
                    this.SendPropertyChanged("Date");
                }
            }
        }

        private EntityRef<Room> _Room;

        [Association(Name = "Room_RoomLog", Storage = "_Room", ThisKey = "RoomId", OtherKey = "Id", IsForeignKey = true)]
        public Room Room
        {
            get { return _Room.Entity; }
            set
            {
                var previousValue = _Room.Entity;
                // The second condition lets the first assignment through on a new object even when
                // value equals the empty current reference, so the reference is marked as
                // assigned.
                if (((previousValue != value) || (_Room.HasLoadedOrAssignedValue == false)))
                {
                    this.SendPropertyChanging();
                    if ((previousValue != null))
                    {
                        // The reference is cleared before Remove on the old room's collection, so
                        // a call coming back into this setter sees no previous value and does not
                        // remove twice.
                        _Room.Entity = null;
                        previousValue.RoomLogs.Remove(this);
                    }
                    _Room.Entity = value;
                    if ((value != null))
                    {
                        value.RoomLogs.Add(this);
                        // The key is written to the field because the RoomId setter would now
                        // throw; for a Room with Id 7, RoomId becomes 7, and for null it becomes
                        // 0.
                        _RoomId = value.Id;
                    }
                    else
                        _RoomId = default(int);
                    this.SendPropertyChanged("Room");
                }
            }
        }

        #endregion
        #region INotifyPropertyChanging Members

        public event PropertyChangingEventHandler PropertyChanging;

        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
                this.PropertyChanging(this, emptyChangingEventArgs);
        }

        #endregion
        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanged(string propertyName)
        {
            if ((this.PropertyChanged != null))
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        /// <summary>
        /// Starts with an empty EntityRef, nothing loaded or assigned, so RoomId may be set
        /// directly until a Room is attached or loaded.
        /// </summary>
        public RoomLog()
        {
            this._Room = default(EntityRef<Room>);
        }
    }
}
