/*
 * Numbers 27 kinds of health record from 0 to 26, all but the last in alphabetical order of name.
 */
namespace ValbeVan.Common
{
    public enum HealthRecordType
    {
        Allergies = 0,
        Appointment = 1,
        ClinicalFindings = 2,
        Complain = 3,
        ComplianceAssessment = 4,
        Consultation = 5,
        Diagnosis = 6,
        DietryInformation = 7,
        Documents = 8,
        FamilyHistory = 9,
        LabTests = 10,
        MedicalCondition = 11,
        MedicalHistory = 12,
        Medication = 13,
        ParaClinicalFindings = 14,
        PhysicalExamination = 15,
        Reactions = 16,
        Recommendation = 17,
        SocialHistory = 18,
        Surgery = 19,
        SurgicalHistory = 20,
        SystemReview = 21,
        TreatmentPlan = 22,
        Treatments = 23,
        Vaccination = 24,
        Vitals = 25,
        /// <summary>
        /// Transaction breaks the alphabetical run; appending later kinds at 27 keeps every
        /// existing name's integer unchanged.
        /// </summary>
        Transaction = 26
    }
}
