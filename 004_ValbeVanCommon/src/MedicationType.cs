/*
 * Two medication kinds: Prescribed is 0, NonePrescribed is 1.
 */
namespace ValbeVan.Common
{
    public enum MedicationType
    {
        Prescribed = 0,
        NonePrescribed = 1
    }
}
