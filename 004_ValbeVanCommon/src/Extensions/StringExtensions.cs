/*
 * Performs a case-insensitive substring test by lowercasing both strings; a null text or value
 * throws.
 */
using System;
using System.Linq;

namespace ValbeVan.Common.Extensions
{
    public static class StringExtensions
    {
        public static bool Search(this string text, string value)
        {
            return text.ToLower().Contains(value.ToLower());
        }
    }
}
