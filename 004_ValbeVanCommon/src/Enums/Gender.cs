/*
 * Male is 0, Female is 1 and Unknown is 3; the value 2 has no name.
 */
namespace ValbeVan.Common.Enums
{
    public enum Gender
    {
        Male,
        Female,
        Unknown = 3,
    }
}
