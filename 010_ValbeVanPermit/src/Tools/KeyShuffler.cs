using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Permit.Tools
{
    /// <summary>
    /// A tool to shuffle the license key, This class is particularly useful if the user tends to see the licence key 
    /// and share this key with out friends, so that this could be used.
    /// This is not to add the password level security, instead this method is to just send the license key through email
    /// or as a text with out anyone able to use it. This shuffler is just like a password to the license key
    /// </summary>
    public static class KeyShuffler
    {
        /// <summary>
        /// Draws distinct numbers from 111..782, which allows 672 values. count must not exceed
        /// 672, or the loop never ends.
        /// </summary>
        static string GetShuffleMap(int count, int key)
        {
            var keyGenerator = new Random(key);
            var dict = new SortedDictionary<int, int>();
            var i = 0;
            while (i < count)
            {
                var j = keyGenerator.Next(111, 783);
                if (!dict.ContainsKey(j))
                {
                    // Sorting by the drawn number orders the indexes 0..count-1 into a
                    // permutation. Example: draws 500, 200, 300 for i = 0, 1, 2 give map "1,2,0".
                    dict.Add(j, i);
                    i++;
                }
            }

            return string.Join(",", dict.Values.ToArray());
        }

        /// <summary>
        /// Shuffle a license key
        /// </summary>
        /// <param name="value">License key</param>
        /// <param name="key">Any secret password</param>
        /// <returns>Shuffled characters of license key</returns>
        public static string Shuffle(string value, int key)
        {
            // Dashes are removed first, so dashed and plain keys shuffle the same.
            value = value.Replace("-", string.Empty);
            // Output position i takes input character map[i]. With map "1,2,0", "abc" becomes
            // "bca".
            return string.Join("", GetShuffleMap(value.Length, key).Split(',').Select(i => value[int.Parse(i)]));
        }

        /// <summary>
        /// Unshuffles a license key
        /// </summary>
        /// <param name="value">Shuffled license key</param>
        /// <param name="key">Any secret password</param>
        /// <returns>Unshuffled license key</returns>
        public static string Unshuffle(string value, int key)
        {
            value = value.Replace("-", string.Empty);
            var nums = new char[value.Length];
            var map = GetShuffleMap(value.Length, key).Split(',');
            for (var i = 0; i < value.Length; i++)
            {
                // Inverse of Shuffle: character i goes back to position map[i]. The map depends
                // only on length and key, so the length must be unchanged.
                nums[Convert.ToInt16(map[i])] = value[i];
            }

            return string.Join(string.Empty, nums);
        }
    }
}
