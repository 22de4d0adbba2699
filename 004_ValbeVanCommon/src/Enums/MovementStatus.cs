/*
 * Two states: Pending is 0 and Received is 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum MovementStatus
    {
        Pending,
        Received
    }
}
