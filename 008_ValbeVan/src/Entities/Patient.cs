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

        [Column]
        public int Age { get; set; }

        [Column]
        public DateTime? BirthDate { get; set; }

        [Column]
        public int BloodGroupId { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public DateTime CreatedOn { get; set; }

        [Column(IsDbGenerated = true)]
        public int CustomerId { get; set; }

        [Column]
        public string FullName { get; set; }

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
            _Consultations = new EntitySet<Consultation>(x => x.Patient = this, x => x.Patient = null);
        }

        private EntitySet<Consultation> _Consultations;
        [Association(Storage = "_Consultations", ThisKey = "PatientId", OtherKey = "PatientId")]
        public EntitySet<Consultation> Consultations { get => _Consultations; set => _Consultations.Assign(value); }

        private EntityRef<Customer> _Customer;
        [Association(Storage = "_Customer", ThisKey = "PatientId", OtherKey = "CustomerId", IsForeignKey = true)]
        public Customer Customer
        {
            get => _Customer.Entity;
            set
            {
                var previous = _Customer.Entity;
                if (previous == value && _Customer.HasLoadedOrAssignedValue) return;
                _Customer.Entity = null;
                if (previous != null) previous.Patient = null;
                _Customer.Entity = value;
                if (value != null) value.Patient = this;
                PatientId = value?.CustomerId ?? default(int);
            }
        }
    }
}
