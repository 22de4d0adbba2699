/*
 * Lists four consultation kinds numbered 0 to 3, General first.
 */
namespace ValbeVan.Common
{
    public enum ConsultationType
    {
        General = 0,
        MedicalCheck = 1,
        Antenatal = 2,
        BabyVaccination = 3
    }
}
