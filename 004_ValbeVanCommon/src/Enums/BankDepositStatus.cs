/*
 * Three states; Pending aliases Available, while Cleared and Confirmed both alias Used.
 */
namespace ValbeVan.Common.Enums
{
    public enum BankDepositStatus{
        Available,
        Used,
        NA,
        Pending = Available,
        Cleared = Used,
        Confirmed = Used
    }
}
