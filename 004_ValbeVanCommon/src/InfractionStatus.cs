/*
 * Four infraction states numbered 0 to 3, Pending being the default.
 */
namespace ValbeVan.Common
{
    public enum InfractionStatus
    {
        Pending = 0,
        Reviewing = 1,
        Applied = 2,
        Resolved = 3
    }
}
