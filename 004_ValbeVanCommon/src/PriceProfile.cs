/*
 * Price profile ids: None at -1 stays apart from Retail at 0.
 */
namespace ValbeVan.Common
{
    public static partial class Defaults
    {
        public static class PriceProfile
        {
            public const int None = -1;
            public const int Retail = 0;
        }
    }
}
