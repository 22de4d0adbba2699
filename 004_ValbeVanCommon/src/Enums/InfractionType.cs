/*
 * Two kinds, Cash at 0 and Point at 1, with Monetary and Points as aliases.
 */
namespace ValbeVan.Common.Enums
{
    public enum InfractionType
    {
        Cash,
        Point,
        Monetary = Cash,
        Points = Point
    }
}
