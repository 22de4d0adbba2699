/*
 * Refund kinds: Normal 0, DestroyReceipt 1, CreditNote 2.
 */
namespace ValbeVan.Common.Enums
{
    public enum RefundTypes
    {
        Normal,
        DestroyReceipt,
        CreditNote
    }
}
