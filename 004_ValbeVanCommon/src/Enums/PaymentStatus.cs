/*
 * Four lowercase-named outcomes numbered 0 to 3, with successful as the default.
 */
namespace ValbeVan.Common.Enums
{
    public enum PaymentStatus
    {
        successful,
        failed,
        pending,
        cancelled
    }
}
