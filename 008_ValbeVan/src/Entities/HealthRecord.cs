/*
 * Maps dbo.HealthRecords: one dated entry for a patient, made by a staff member under a
 * consultation, with a description and a JsonData payload kept as a plain string. Type is a typed
 * view over TypeId.
 */
using System;
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ValbeVan.Entities
{
    [Table(Name = "dbo.HealthRecords")]
    public class HealthRecord
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int RecordId { get; set; }

        [Column]
        public int ConsultationId { get; set; }

        [Column]
        public DateTime Date { get; set; }

        [Column]
        public string Description { get; set; }

        [Column]
        public string EnteredBy { get; set; }

        [Column]
        public DateTime EnteredOn { get; set; }

        [Column]
        public string JsonData { get; set; }

        [Column]
        public int PatientId { get; set; }

        [Column]
        public int StaffId { get; set; }

        /// <summary>
        /// Casts without a range check; only TypeId is stored.
        /// </summary>
        public global::ValbeVan.Common.Enums.HealthRecordType Type { get => (global::ValbeVan.Common.Enums.HealthRecordType)TypeId; set => TypeId = (int)value; }

        [Column]
        public int TypeId { get; set; }

        private EntityRef<Patient> _Patient;
        /// <summary>
        /// This setter stores the reference only: PatientId is not changed and no collection on
        /// Patient is updated.
        /// </summary>
        [Association(Storage = "_Patient", ThisKey = "PatientId", OtherKey = "PatientId", IsForeignKey = true)]
        public Patient Patient { get => _Patient.Entity; set => _Patient.Entity = value; }
    }
}
