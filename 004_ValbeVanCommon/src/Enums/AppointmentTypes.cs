/*
 * Two enums: appointment item kinds numbered 0 to 4, and appointment types numbered 0 to 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum AppointmentItemTypes
    {
        Test,
        Treatment,
        OtherService,
        Disgnosis,
        Prescription
    }

    public enum AppointmentTypes
    {
        General,
        Antenatal,
        Vaccination,
    }
}
