/*
 * Four consultation kinds numbered 0 to 3, with General first.
 */
namespace ValbeVan.Common.Enums
{
    public enum ConsultationType
    {
        General,
        MedicalCheck,
        Antenatal,
        BabyVaccination
    }
}
