/*
 * Declares a single string constant, Version1, whose value is "1.0".
 */
namespace ValbeVan.Common.Events.Common
{
    public static class EventVersions
    {
        public const string Version1 = "1.0";
    }
}
