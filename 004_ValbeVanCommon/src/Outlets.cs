/*
 * Outlet id constants; All and Cloud share the value 0.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class Outlets
        {
            public const int All = 0;
            public const int Cloud = 0;
        }
    }
}
