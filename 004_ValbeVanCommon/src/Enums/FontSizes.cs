/*
 * Values are the sizes themselves: Small is 8 and Medium is 9, so no member is zero.
 */
namespace ValbeVan.Common.Enums
{
    public enum FontSizes{
        Small = 8,
        Medium = 9
    }
}
