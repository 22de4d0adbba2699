/*
 * Four states numbered 0 to 3; Completed is an alias of Resolved.
 */
namespace ValbeVan.Common.Enums
{
    public enum InfractionStatus
    {
        Pending,
        Reviewing,
        Applied,
        Resolved,
        Completed = Resolved
    }
}
