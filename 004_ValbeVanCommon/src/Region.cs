/*
 * Region id constant where Unknown is zero.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class Region
        {
            public const int Unknown = 0;
        }
    }
}
