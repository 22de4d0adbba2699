/*
 * Three purposes for an evacuation, General being the zero default.
 */
namespace ValbeVan.Common
{
    public enum EvacuationPurpose
    {
        General = 0,
        Expenses = 1,
        Payment = 2
    }
}
