/*
 * Two movement states: Pending 0 and Received 1.
 */
namespace ValbeVan.Common
{
    public enum MovementStatus
    {
        Pending = 0,
        Received = 1
    }
}
