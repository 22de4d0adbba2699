/*
 * Two infraction kinds: Cash is 0, Point is 1.
 */
namespace ValbeVan.Common
{
    public enum InfractionType
    {
        Cash = 0,
        Point = 1
    }
}
