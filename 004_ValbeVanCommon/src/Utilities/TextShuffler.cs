/*
 * Reorders a string's characters by a permutation derived from an integer key, and reverses the
 * reordering. Random is seeded with the key, so the same key and length give the same map. If the
 * draws for length 3 were 500, 120 and 300, the map would be 1,2,0, which turns abc into bca and
 * back.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common.Utilities {
    public static class TextShuffler {
        private static string GetShuffleMap(int count, int key)
        {
            Random rnd = new Random(key);
            SortedDictionary<int, int> dict = new SortedDictionary<int, int>();
            int i = 0;
            while (i < count)
            {
                // Only 672 distinct keys lie in 111 to 782, so a count above 672 never finishes.
                int k = rnd.Next(111, 783);
                if (!dict.ContainsKey(k))
                {
                    dict.Add(k, i);
                    i++;
                }
            }
            return String.Join(",", dict.Values.ToArray());
        }

        public static string Shuffle(string value, int key)
        {
            return String.Join("", GetShuffleMap(value.Length, key).Split(',').Select(i => value[int.Parse(i)]));
        }

        public static string Unshuffle(string value, int key)
        {
            // Hyphens are stripped first, and the map is built for the shortened length.
            value = value.Replace("-", String.Empty);
            char[] decoded = new char[value.Length];
            string[] map = GetShuffleMap(value.Length, key).Split(',');

            for (int i = 0; i < value.Length; ++i)
                decoded[Convert.ToInt16(map[i])] = value[i];

            return String.Join(String.Empty, decoded);
        }
    }
}
