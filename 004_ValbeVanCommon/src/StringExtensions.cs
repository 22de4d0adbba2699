/*
 * Tests for a substring without regard to case by lowercasing both strings; null input throws.
 */
namespace ValbeVan.Common
{
    public static class StringExtensions
    {
        public static bool Search(this string text, string value) => text.ToLower().Contains(value.ToLower());
    }
}
