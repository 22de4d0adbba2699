/*
 * A plain row of consultation data with patient details attached, with no behaviour. EndDate is
 * nullable while StartDate is not, and HasVitals and Tags are held as strings.
 */
using System;

namespace ValbeVan.Data
{
    public class ConsultationView
    {
        public int Id { get; set; }

        public int Age { get; set; }

        public string BloodGroup { get; set; }

        public string Code { get; set; }

        public int CurrentAge { get; set; }

        public string Description { get; set; }

        public string Doctor { get; set; }

        public DateTime? EndDate { get; set; }

        public string FullName { get; set; }

        public string Gender { get; set; }

        public string Genotype { get; set; }

        public string HasVitals { get; set; }

        public string Marital { get; set; }

        public int PatientId { get; set; }

        public DateTime StartDate { get; set; }

        public string Status { get; set; }

        public string Tags { get; set; }
    }
}
