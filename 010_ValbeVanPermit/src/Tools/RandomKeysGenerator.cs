using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ValbeVan.Permit.Tools
{
    /// <summary>
    /// A class that generates random keys for obfuscation, this class shouldn't be publicly called, this comes into play for security reasons.
    /// this should be kept as private and let some inside class make use of it to perform random key generation for different functions in
    /// different cases.
    /// </summary>
    public static class RandomKeysGenerator
    {
        /// <summary>
        /// Rebuilt from the fixed seed 14 on every call, so the 20 lists are identical each time.
        /// </summary>
        static List<List<string>> GetSKeys()
        {
            var keys = new List<List<string>>();
            var chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".ToCharArray();
            var rnd = new Random(14);

            for (var i = 0; i <= 19; i++)
            {
                // Each list's own generator is seeded from the outer one, which keeps the whole
                // table deterministic.
                var rndn = new Random(rnd.Next(0, 2373874));
                var list = new List<string>();
                // The bound is redrawn on every iteration. Because the loop continues while j <=
                // draw and each draw is 20..54, a list holds 21 to 55 one-character entries.
                for (var j = 0; j <= rnd.Next(20, 55); j++)
                {
                    list.Add(chars[rndn.Next(0, 36)].ToString());
                }
                keys.Add(list);
            }
            return keys;
        }

        /// <summary>
        /// Generates random keys in multiple series and concatenates all the series list together
        /// </summary>
        /// <param name="count">number of random keys to be generated</param>
        /// <param name="key">Key seed, a constant seed should be used in each method to return a constant random strings</param>
        /// <returns>returns the concatenated random keys from generated series</returns>
        public static string Generate(int count, int key)
        {
            var sb = new StringBuilder();
            // Output is exactly count characters from 0-9 and A-Z. The same count and key always
            // give the same string.
            var rnd = new Random(key);
            var keys = GetSKeys();
            for (var i = 0; i < count; i++)
            {
                var m = rnd.Next(0, keys.Count);
                sb.Append(keys[m][rnd.Next(0, keys[m].Count)]);
            }
            return sb.ToString();
        }
    }

}
