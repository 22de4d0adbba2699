/*
 * Maps one row of the dbo.Guarantors table to an object that LINQ to SQL can track. Each column
 * property raises PropertyChanging before a write and PropertyChanged after it, and only when the
 * new value differs from the stored one, so the change tracker sees every real edit. The row
 * belongs to one Staff through StaffId. Setting the Staff reference keeps that key and the Staff's
 * Guarantors collection in step. Setting StaffId directly is refused once the reference holds a
 * value. FullName and ToString build a display name from the two name columns.
 */
namespace ValbeVan.Entities
{
    using System;
    using System.ComponentModel;
    using System.Data.Linq;
    using System.Data.Linq.Mapping;
    using System.Runtime.CompilerServices;

    [Table(Name="dbo.Guarantors")]
    public class Guarantor : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Built once in the static constructor and shared by every instance. It carries an empty
        /// property name, so a PropertyChanging subscriber cannot tell from these arguments which
        /// property is about to change.
        /// </summary>
        private static PropertyChangingEventArgs emptyChangingEventArgs;
        private int _GuarantorId;
        private int _StaffId;
        private string _FirstName;
        private string _LastName;
        private string _MobileNo;
        private string _EmailAddress;
        private string _Relationship;
        private string _UpdatedBy;
        private DateTime _UpdatedOn;
        /// <summary>
        /// Holds the related Staff. HasLoadedOrAssignedValue lets the code tell "never loaded or
        /// set" apart from "explicitly set to null", and the StaffId and Staff setters both rely on
        /// that difference.
        /// </summary>
        private EntityRef<Staff> _Staff;

        public string FullName
        {
            // string.Format renders a null name as empty text, and Trim removes the leftover
            // separator space. For example, "Ada" with a null LastName gives "Ada " and then
            // "Ada"; two null names give "".
            get { return string.Format("{0} {1}", this.FirstName, this.LastName).Trim(); }
        }

        public override string ToString() { return FullName; }

        static Guarantor()
        {
            emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);
        }

        public Guarantor()
        {
            // Starts with no loaded or assigned value, so on a new object StaffId can still be set
            // freely until Staff is assigned.
            this._Staff = new EntityRef<Staff>();
        }

        /// <summary>
        /// The database generates this identity value. AutoSync.OnInsert copies it back into the
        /// property after an insert, so a new object keeps the int default 0 until it is submitted.
        /// </summary>
        [Column(Storage="_GuarantorId", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
        public int GuarantorId
        {
            get
            {
                return this._GuarantorId;
            }
            set
            {
                // Assigning the same value raises no events, so the object is not marked as
                // modified.
                if (this._GuarantorId != value)
                {
                    this.SendPropertyChanging();
                    this._GuarantorId = value;
                    this.SendPropertyChanged("GuarantorId");
                }
            }
        }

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
                    // Once the Staff reference has a value, the key belongs to the Staff setter.
                    // Changing the key alone would make the key and the reference disagree, so the
                    // write is rejected.
                    if (this._Staff.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    this.SendPropertyChanging();
                    this._StaffId = value;
                    this.SendPropertyChanged("StaffId");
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
                // String != compares contents, so assigning an equal string held in a different
                // instance raises no events.
                if (this._FirstName != value)
                {
                    this.SendPropertyChanging();
                    this._FirstName = value;
                    this.SendPropertyChanged("FirstName");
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
                    this.SendPropertyChanging();
                    this._LastName = value;
                    this.SendPropertyChanged("LastName");
                }
            }
        }

        [Column(Storage="_MobileNo", DbType="VarChar(20) NOT NULL", CanBeNull=false)]
        public string MobileNo
        {
            get
            {
                return this._MobileNo;
            }
            set
            {
                if (this._MobileNo != value)
                {
                    this.SendPropertyChanging();
                    this._MobileNo = value;
                    this.SendPropertyChanged("MobileNo");
                }
            }
        }

        /// <summary>
        /// Unlike the other text columns in this class, this one is not NOT NULL, so null is a
        /// valid stored value.
        /// </summary>
        [Column(Storage="_EmailAddress", DbType="VarChar(50)")]
        public string EmailAddress
        {
            get
            {
                return this._EmailAddress;
            }
            set
            {
                if (this._EmailAddress != value)
                {
                    this.SendPropertyChanging();
                    this._EmailAddress = value;
                    this.SendPropertyChanged("EmailAddress");
                }
            }
        }

        [Column(Storage="_Relationship", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string Relationship
        {
            get
            {
                return this._Relationship;
            }
            set
            {
                if (this._Relationship != value)
                {
                    this.SendPropertyChanging();
                    this._Relationship = value;
                    this.SendPropertyChanged("Relationship");
                }
            }
        }

        [Column(Storage="_UpdatedBy", DbType="VarChar(50) NOT NULL", CanBeNull=false)]
        public string UpdatedBy
        {
            get
            {
                return this._UpdatedBy;
            }
            set
            {
                if (this._UpdatedBy != value)
                {
                    this.SendPropertyChanging();
                    this._UpdatedBy = value;
                    this.SendPropertyChanged("UpdatedBy");
                }
            }
        }

        [Column(Storage="_UpdatedOn", DbType="DateTime NOT NULL")]
        public DateTime UpdatedOn
        {
            get
            {
                return this._UpdatedOn;
            }
            set
            {
                if (this._UpdatedOn != value)
                {
                    this.SendPropertyChanging();
                    this._UpdatedOn = value;
                    this.SendPropertyChanged("UpdatedOn");
                }
            }
        }

        [Association(Name="Staff_Guarantor", Storage="_Staff", ThisKey="StaffId", OtherKey="StaffId", IsForeignKey=true)]
        public Staff Staff
        {
            get
            {
                return this._Staff.Entity;
            }
            set
            {
                Staff entity = this._Staff.Entity;
                // Also enters when the same entity is assigned but the reference was never loaded
                // or set. For example, assigning null to a fresh object still marks the reference
                // as assigned.
                if (((entity != value) || !this._Staff.HasLoadedOrAssignedValue))
                {
                    this.SendPropertyChanging();
                    if (((entity != null)))
                    {
                        // The reference is cleared before Remove. Remove runs the old Staff's
                        // detach callback, which sets this Staff to null; that nested call then
                        // sees null equal to null on an assigned reference and returns without
                        // recursing.
                        this._Staff.Entity = null;
                        entity.Guarantors.Remove(this);
                    }
                    this._Staff.Entity = value;
                    if (((value != null)))
                    {
                        // Add runs the new Staff's attach callback, which sets Staff = this.
                        // Because _Staff.Entity already equals value, that nested call exits at
                        // once.
                        value.Guarantors.Add(this);
                        // Writes the field, not the StaffId property, because the guard there
                        // would throw now that _Staff holds a value. No StaffId change events are
                        // raised.
                        this._StaffId = value.StaffId;
                    }
                    else
                    {
                        // Detaching from any staff leaves the key at 0.
                        this._StaffId = 0;
                    }
                    this.SendPropertyChanged("Staff");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void SendPropertyChanging()
        {
            if ((this.PropertyChanging != null))
            {
                // Passes the shared empty-name arguments for every property.
                this.PropertyChanging(this, emptyChangingEventArgs);
            }
        }

        protected virtual void SendPropertyChanged(String propertyName)
        {
            if ((this.PropertyChanged != null))
            {
                // Creates a new argument object on each call so that it carries the changed
                // property's name.
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
