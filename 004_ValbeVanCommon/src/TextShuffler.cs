/*
 * Reorders the characters of a string by a permutation derived from an integer key. Unshuffle
 * undoes Shuffle when given the same key and the same length.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ValbeVan.Common
{
    public static class TextShuffler
    {
        private static string GetShuffleMap(int count, int key)
        {
            Random ran = new Random(key);

            var map = new SortedDictionary<int, int>();

            int i = 0;

            // Distinct draws become sorted keys, and their insertion order becomes the values. For
            // example, draws 500, 200, 650 yield 1,0,2. count must not exceed 672, the number of
            // distinct values Next can return.
            while (i < count)
            {
                var tran = ran.Next(111, 783);


                if (map.ContainsKey(tran))
                {
                    continue;
                }

                map.Add(tran, i);

                i++;
            }

            return string.Join(",", map.Values.ToArray());
        }

        public static string Shuffle(string value, int key)
        {
            // Output character j is value[map[j]], so "abc" with map 1,0,2 becomes "bac".
            return string.Join("", GetShuffleMap(value.Length, key).Split(',').Select(i => value[int.Parse(i)]));
        }

        public static string Unshuffle(string value, int key)
        {
            // Hyphens are removed first. Writing result[map[i]] = value[i] then reverses the
            // Shuffle mapping.
            var valueCopy = value.Replace("-", string.Empty);

            char[] result = new char[valueCopy.Length];

            var map = GetShuffleMap(valueCopy.Length, key).Split(',');

            for (var i = 0; i < valueCopy.Length; i++)
            {
                result[Convert.ToInt16(map[i])] = valueCopy[i];
            }

            return string.Join(string.Empty, result);
        }
    }
}
