/*
 * Three service kinds: Tests is 0, Procedures is 1, Others is 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum MedicalServiceTypes
    {
        Tests,
        Procedures,
        Others
    }
}
