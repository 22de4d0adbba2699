/*
 * Maps a Customers row whose CustomerId is the same key as its Transactor's TransactorId, and
 * links it to its coupons, guest, patient and price profile. Transactor is a one-to-one link:
 * setting it clears the old transactor's Customer, points the new one's here and copies its key
 * into CustomerId. FullName comes from the Transactor, so it is null when no transactor is loaded
 * or assigned.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Customers")]
    public class Customer
    {
        /// <summary>
        /// Not database-generated: the Transactor setter fills it from TransactorId.
        /// </summary>
        [Column(IsPrimaryKey = true)]
        public int CustomerId { get; set; }

        [Column]
        public bool Active { get; set; }

        [Column]
        public DateTime? Birthday { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Zero means no credit and any positive limit makes IsCreditCustomer true: 500.00 gives
        /// true and 0 gives false.
        /// </summary>
        [Column]
        public decimal CreditLimit { get; set; }

        [Column]
        public int DaysLimit { get; set; }

        [Column]
        public bool ExemptTax { get; set; }

        // The name of its transactor (the same id).
        public string FullName => Transactor?.FullName;

        [Column]
        public int GuestId { get; set; }

        // A customer with a credit limit buys on credit (as the views' IsCredit takes it), computed by Schema.sql;
        // LINQ to SQL never writes it.
        private bool _IsCreditCustomer;
        [Column(Storage = "_IsCreditCustomer", IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)]
        public bool IsCreditCustomer => CreditLimit > 0;

        [Column]
        public int PatientId { get; set; }

        [Column]
        public int? PriceProfileId { get; set; }

        [Column]
        public int ProfileId { get; set; }

        /// <summary>
        /// Marked database-generated, so LINQ to SQL leaves it out of the inserts it writes and
        /// reads the value back after submitting.
        /// </summary>
        [Column(IsDbGenerated = true)]
        public int TransactorId { get; set; }

        /// <summary>
        /// Built with no callbacks, so adding a coupon here does not change that coupon's
        /// CustomerId.
        /// </summary>
        private EntitySet<Coupon> _Coupons = new EntitySet<Coupon>();
        [Association(Storage = "_Coupons", ThisKey = "CustomerId", OtherKey = "CustomerId")]
        public EntitySet<Coupon> Coupons { get => _Coupons; set => _Coupons.Assign(value); }

        private EntityRef<Guest> _Guest;
        /// <summary>
        /// Guest and Patient are found by this customer's own key, matched against Guest.Id and
        /// Patient.PatientId; their setters only store the reference and change no key.
        /// </summary>
        [Association(Storage = "_Guest", ThisKey = "CustomerId", OtherKey = "Id", IsUnique = true)]
        public Guest Guest { get => _Guest.Entity; set => _Guest.Entity = value; }

        private EntityRef<Patient> _Patient;
        [Association(Storage = "_Patient", ThisKey = "CustomerId", OtherKey = "PatientId", IsUnique = true)]
        public Patient Patient { get => _Patient.Entity; set => _Patient.Entity = value; }

        private EntityRef<PriceProfile> _PriceProfile;
        /// <summary>
        /// PriceProfileId is nullable, so a customer may have no price profile.
        /// </summary>
        [Association(Storage = "_PriceProfile", ThisKey = "PriceProfileId", OtherKey = "ProfileId", IsForeignKey = true)]
        public PriceProfile PriceProfile { get => _PriceProfile.Entity; set => _PriceProfile.Entity = value; }

        private EntityRef<Transactor> _Transactor;
        [Association(Storage = "_Transactor", ThisKey = "CustomerId", OtherKey = "TransactorId", IsForeignKey = true)]
        public Transactor Transactor
        {
            get => _Transactor.Entity;
            set
            {
                var previous = _Transactor.Entity;
                // An unchanged transactor that is already loaded or assigned returns here, so
                // reassigning it leaves both sides as they are.
                if (previous == value && _Transactor.HasLoadedOrAssignedValue) return;
                _Transactor.Entity = null;
                if (previous != null) previous.Customer = null;
                _Transactor.Entity = value;
                if (value != null) value.Customer = this;
                // A transactor with TransactorId 17 makes CustomerId 17, and null makes it 0.
                CustomerId = value?.TransactorId ?? default(int);
            }
        }
    }
}
