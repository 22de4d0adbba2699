/*
 * Internet check modes: Auto is zero, AlwaysProxy is one.
 */
namespace ValbeVan.Common
{
    public enum InternetCheckMode
    {
        Auto = 0,
        AlwaysProxy = 1
    }
}
