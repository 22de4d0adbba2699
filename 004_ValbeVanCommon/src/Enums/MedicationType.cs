/*
 * Two kinds: Prescribed is 0 and NonePrescribed is 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum MedicationType
    {
        Prescribed,
        NonePrescribed
    }
}
