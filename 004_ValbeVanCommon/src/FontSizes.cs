/*
 * Two named font sizes: Small is 8, Medium is 9.
 */
namespace ValbeVan.Common
{
    public enum FontSizes
    {
        Small = 8,
        Medium = 9
    }
}
