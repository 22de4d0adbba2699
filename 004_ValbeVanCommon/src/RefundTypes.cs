/*
 * Refund kinds: Normal 0 and DestroyReceipt 1.
 */
namespace ValbeVan.Common
{
    public enum RefundTypes
    {
        Normal = 0,
        DestroyReceipt = 1
    }
}
