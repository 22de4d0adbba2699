/*
 * Religion id constant where Unknown is zero.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class Religion
        {
            public const int Unknown = 0;
        }
    }
}
