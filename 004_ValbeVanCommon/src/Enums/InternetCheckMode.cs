/*
 * Two modes: Auto is 0, the default, and AlwaysProxy is 1.
 */
namespace ValbeVan.Common.Enums
{
    public enum InternetCheckMode
    {
        Auto,
        AlwaysProxy
    }
}
