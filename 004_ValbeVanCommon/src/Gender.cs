/*
 * Gender values: Male 0, Female implicitly 1, Unknown 3; 2 unnamed.
 */
namespace ValbeVan.Common
{
    public enum Gender
    {
        Male = 0,
        Female,
        Unknown = 3
    }
}
