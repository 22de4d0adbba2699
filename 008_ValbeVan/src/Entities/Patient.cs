/*
 * Maps a patient row that shares its id with a customer: PatientId is the CustomerId of the linked
 * Customer. Code and FullName read through that customer and yield null when it is not loaded. The
 * Customer setter keeps both sides linked, clearing the old customer's Patient and setting the new
 * one's. The constructor wires Consultations so that each added consultation points back to this
 * patient.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Patients")]
    public class Patient
    {
        [Column(IsPrimaryKey = true)]
        public int PatientId { get; set; }

        // Whole years from the birth date to today (0 without one), computed by Schema.sql; LINQ to SQL never writes it.
        private int _Age;
        /// <summary>
        /// The getter divides elapsed days by 365.25 and truncates. For example, 8765 days gives
        /// 23.997, which becomes 23. A birth date less than a year in the future gives 0 because
        /// the cast truncates toward zero.
        /// </summary>
        [Column(Storage = "_Age", IsDbGenerated = true, UpdateCheck = UpdateCheck.Never)]
        public int Age => BirthDate.HasValue ? (int)((DateTime.Now - BirthDate.Value).TotalDays / 365.25) : 0;

        [Column]
        public DateTime? BirthDate { get; set; }

        [Column]
        public int BloodGroupId { get; set; }

        // Its customer's code (the patient dialog writes it there).
        public string Code => Customer?.Code;

        [Column]
        public DateTime CreatedOn { get; set; }

        /// <summary>
        /// Marked database-generated, so LINQ to SQL leaves it out of inserts and reads the stored
        /// value back afterwards.
        /// </summary>
        [Column(IsDbGenerated = true)]
        public int CustomerId { get; set; }

        // The name of its customer's transactor (the same id).
        public string FullName => Customer?.FullName;

        [Column]
        public int GenderId { get; set; }

        [Column]
        public int GenotypeId { get; set; }

        [Column]
        public bool Insurrance { get; set; }

        [Column]
        public int MaritalId { get; set; }

        [Column]
        public string NOKName { get; set; }

        [Column]
        public string NOKPhone { get; set; }

        [Column]
        public string NOKRelationship { get; set; }

        [Column]
        public DateTime UpdatedOn { get; set; }

        public Patient()
        {
            // Adding a consultation sets its Patient, and removing one sets it to null.
            _Consultations = new EntitySet<Consultation>(x => x.Patient = this, x => x.Patient = null);
        }

        private EntitySet<Consultation> _Consultations;
        [Association(Storage = "_Consultations", ThisKey = "PatientId", OtherKey = "PatientId")]
        public EntitySet<Consultation> Consultations { get => _Consultations; set => _Consultations.Assign(value); }

        private EntityRef<Customer> _Customer;
        /// <summary>
        /// ThisKey is PatientId, so the patient's own key is the customer's id; no separate column
        /// holds the link.
        /// </summary>
        [Association(Storage = "_Customer", ThisKey = "PatientId", OtherKey = "CustomerId", IsForeignKey = true)]
        public Customer Customer
        {
            get => _Customer.Entity;
            set
            {
                var previous = _Customer.Entity;
                // Returns when the customer is unchanged and already loaded or assigned. This ends
                // the round trip when the customer's Patient setter reaches back here.
                if (previous == value && _Customer.HasLoadedOrAssignedValue) return;
                // The reference is cleared first, so clearing the old customer's Patient finds
                // nothing left to undo on this side.
                _Customer.Entity = null;
                if (previous != null) previous.Patient = null;
                _Customer.Entity = value;
                if (value != null) value.Patient = this;
                // The new customer's id becomes this patient's key, and null sets it to 0.
                PatientId = value?.CustomerId ?? default(int);
            }
        }
    }
}
