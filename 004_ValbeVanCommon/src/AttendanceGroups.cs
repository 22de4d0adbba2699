/*
 * Holds the attendance group id zero, named None, under Defaults.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class AttendanceGroups
        {
            public const int None = 0;
        }
    }
}
