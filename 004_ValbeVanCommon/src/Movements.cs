/*
 * Two directions: Forward is 0 and Backward is 1.
 */
namespace ValbeVan.Common
{
    public enum Movements
    {
        Forward = 0,
        Backward = 1
    }
}
