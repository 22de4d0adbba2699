/*
 * Maps one staff premium row that links a payroll staff member to a premium with credit and debit
 * amounts, and exposes their difference as Amount. StaffId and PremiumId together form the key,
 * while a separate identity column, id, is filled in by the database. Two foreign-key associations
 * keep StaffId and PremiumId in step with the PayrollStaff and Premium references and with those
 * entities' StaffPremiums sets. Mapped setters raise PropertyChanging and PropertyChanged only
 * when the value actually changes.
 */
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.StaffPremiums")]
    public class StaffPremium : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private static readonly PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        private int _StaffId;
        private int _PremiumId;
        private decimal _Credit;
        private int _id;
        private decimal _Debit;
        private EntityRef<PayrollStaff> _PayrollStaff;
        private EntityRef<Premium> _Premium;

        /// <summary>
        /// Credit minus Debit, e.g. 500 credit and 120 debit give 380; any exception from the
        /// subtraction, such as a decimal overflow, is caught and 0 is returned.
        /// </summary>
        public decimal Amount
        {
            get
            {
                try
                {
                    return Credit - Debit;
                }
                catch
                {
                    return 0M;
                }
            }
        }

        public StaffPremium()
        {
            _PayrollStaff = default(EntityRef<PayrollStaff>);
            _Premium = default(EntityRef<Premium>);
        }

        /// <summary>
        /// Part of the two-column key. It throws ForeignKeyReferenceAlreadyHasValueException once
        /// PayrollStaff is loaded or assigned, so staff is reassigned through the PayrollStaff
        /// property; PremiumId behaves the same with Premium.
        /// </summary>
        [Column(Storage = "_StaffId", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int StaffId
        {
            get => _StaffId;
            set
            {
                if (_StaffId != value)
                {
                    if (_PayrollStaff.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    SendPropertyChanging();
                    _StaffId = value;
                    SendPropertyChanged("StaffId");
                }
            }
        }

        [Column(Storage = "_PremiumId", DbType = "Int NOT NULL", IsPrimaryKey = true)]
        public int PremiumId
        {
            get => _PremiumId;
            set
            {
                if (_PremiumId != value)
                {
                    if (_Premium.HasLoadedOrAssignedValue)
                    {
                        throw new ForeignKeyReferenceAlreadyHasValueException();
                    }
                    SendPropertyChanging();
                    _PremiumId = value;
                    SendPropertyChanged("PremiumId");
                }
            }
        }

        [Column(Storage = "_Credit", DbType = "Money NOT NULL")]
        public decimal Credit
        {
            get => _Credit;
            set
            {
                if (_Credit != value)
                {
                    SendPropertyChanging();
                    _Credit = value;
                    SendPropertyChanged("Credit");
                }
            }
        }

        /// <summary>
        /// Database-generated but not part of the key; AutoSync.Always re-reads it after every
        /// insert and update, not only after inserts.
        /// </summary>
        [Column(Storage = "_id", AutoSync = AutoSync.Always, DbType = "Int NOT NULL IDENTITY", IsDbGenerated = true)]
        public int id
        {
            get => _id;
            set
            {
                if (_id != value)
                {
                    SendPropertyChanging();
                    _id = value;
                    SendPropertyChanged("id");
                }
            }
        }

        [Column(Storage = "_Debit", DbType = "Money NOT NULL")]
        public decimal Debit
        {
            get => _Debit;
            set
            {
                if (_Debit != value)
                {
                    SendPropertyChanging();
                    _Debit = value;
                    SendPropertyChanged("Debit");
                }
            }
        }

        /// <summary>
        /// Detaches from the previous staff member's StaffPremiums, attaches to the new one and
        /// copies its StaffId straight into the field; null sets StaffId to 0. The
        /// HasLoadedOrAssignedValue test lets a first assignment of null still run and mark the
        /// reference as assigned.
        /// </summary>
        [Association(Name = "PayrollStaff_StaffPremium", Storage = "_PayrollStaff", ThisKey = "StaffId", OtherKey = "StaffId", IsForeignKey = true)]
        public PayrollStaff PayrollStaff
        {
            get => _PayrollStaff.Entity;
            set
            {
                var previous = _PayrollStaff.Entity;
                if (previous != value || !_PayrollStaff.HasLoadedOrAssignedValue)
                {
                    SendPropertyChanging();
                    if (previous != null)
                    {
                        _PayrollStaff.Entity = null;
                        previous.StaffPremiums.Remove(this);
                    }
                    _PayrollStaff.Entity = value;
                    if (value != null)
                    {
                        value.StaffPremiums.Add(this);
                        _StaffId = value.StaffId;
                    }
                    else
                    {
                        _StaffId = 0;
                    }
                    SendPropertyChanged("PayrollStaff");
                }
            }
        }

        /// <summary>
        /// Follows the same pattern for Premium, keeping PremiumId and the premium's StaffPremiums
        /// set in step.
        /// </summary>
        [Association(Name = "Premium_StaffPremium", Storage = "_Premium", ThisKey = "PremiumId", OtherKey = "PremiumId", IsForeignKey = true)]
        public Premium Premium
        {
            get => _Premium.Entity;
            set
            {
                var previous = _Premium.Entity;
                if (previous != value || !_Premium.HasLoadedOrAssignedValue)
                {
                    SendPropertyChanging();
                    if (previous != null)
                    {
                        _Premium.Entity = null;
                        previous.StaffPremiums.Remove(this);
                    }
                    _Premium.Entity = value;
                    if (value != null)
                    {
                        value.StaffPremiums.Add(this);
                        _PremiumId = value.PremiumId;
                    }
                    else
                    {
                        _PremiumId = 0;
                    }
                    SendPropertyChanged("Premium");
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Uses one shared empty-named args object, so handlers cannot tell which property is
        /// changing.
        /// </summary>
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
