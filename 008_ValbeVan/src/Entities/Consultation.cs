/*
 * Maps a Consultations row, a patient visit with start and end dates, admitted and closed flags
 * and a vitals flag, and holds its billable items and health records. ConsultationItems is wired
 * in the constructor so that adding an item points that item's Consultation here.
 * OutstandingBalance sums price times quantity over whatever items are in that set: items of 2 ×
 * 150.00 and 0.5 × 40.00 give 320.00. The Patient setter moves the visit between patients'
 * Consultations sets and copies the patient's key into PatientId.
 */
using System;
using System.Linq;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.Consultations")]
    public class Consultation
    {
        public Consultation()
        {
            // The callbacks set or clear each item's back-reference; ConsultationItem's setter
            // copies Id into ConsultationId only for a non-null consultation.
            _ConsultationItems = new EntitySet<ConsultationItem>(x => x.Consultation = this, x => x.Consultation = null);
        }

        private EntitySet<ConsultationItem> _ConsultationItems;
        [Association(Storage = "_ConsultationItems", ThisKey = "Id", OtherKey = "ConsultationId")]
        public EntitySet<ConsultationItem> ConsultationItems { get => _ConsultationItems; set => _ConsultationItems.Assign(value); }

        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public int Age { get; set; }

        [Column]
        public string Code { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public int? DoctorId { get; set; }

        [Column]
        public DateTime? EndDate { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public bool IsAdmitted { get; set; }

        [Column]
        public bool IsClosed { get; set; }

        // What the items not yet billed come to (billing deletes them: Medical.ClearConsultationOutstanding).
        public decimal OutstandingBalance => ConsultationItems.Sum(x => x.Price * (decimal)x.Quantity);

        [Column]
        public int PatientId { get; set; }

        [Column]
        public DateTime StartDate { get; set; }

        [Column]
        public int TypeId { get; set; }

        [Column]
        public bool Vitals { get; set; }

        /// <summary>
        /// Unlike ConsultationItems, this set is built with no add or remove callbacks, so adding a
        /// HealthRecord here changes none of that record's properties.
        /// </summary>
        private EntitySet<HealthRecord> _HealthRecords = new EntitySet<HealthRecord>();
        [Association(Storage = "_HealthRecords", ThisKey = "Id", OtherKey = "ConsultationId")]
        public EntitySet<HealthRecord> HealthRecords { get => _HealthRecords; set => _HealthRecords.Assign(value); }

        private EntityRef<Patient> _Patient;
        [Association(Storage = "_Patient", ThisKey = "PatientId", OtherKey = "PatientId", IsForeignKey = true)]
        public Patient Patient
        {
            get => _Patient.Entity;
            set
            {
                var previous = _Patient.Entity;
                // An unchanged patient that is already loaded or assigned returns early, so
                // reassigning the same patient does not remove and re-add the visit.
                if (previous == value && _Patient.HasLoadedOrAssignedValue) return;
                _Patient.Entity = null;
                previous?.Consultations.Remove(this);
                _Patient.Entity = value;
                value?.Consultations.Add(this);
                // A null patient leaves PatientId at 0.
                PatientId = value?.PatientId ?? default(int);
            }
        }
    }
}
