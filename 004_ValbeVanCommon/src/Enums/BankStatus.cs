/*
 * Three bank states numbered 0 to 2: Pending, Paid, Confirmed.
 */
namespace ValbeVan.Common.Enums
{
    public enum BankStatus
    {
        Pending,
        Paid,
        Confirmed
    }
}
