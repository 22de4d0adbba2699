/*
 * Medical service kinds: Tests 0, Procedures 1, Others 2.
 */
namespace ValbeVan.Common
{
    public enum MedicalServiceTypes
    {
        Tests = 0,
        Procedures = 1,
        Others = 2
    }
}
