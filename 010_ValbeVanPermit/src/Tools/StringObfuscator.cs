namespace ValbeVan.Permit.Tools
{
    /// <summary>
    /// Generic scramble/unscramble functions, in general don't change the scrambling method after 
    /// deploying to production, this was kept intentionally static in nature
    /// </summary>
    public static class StringObfuscator
    {
        /// <summary>
        /// Scrambles a string using the provided key.
        /// The scrambling uses permutations of characters based on the key.
        /// </summary>
        /// <param name="input">The string to be scrambled.</param>
        /// <param name="key">The key used to determine the scrambling order.</param>
        /// <returns>The scrambled string.</returns>
        public static string Scramble(string input, string key)
        {
            // Null or empty input comes back unchanged.
            if (string.IsNullOrEmpty(input))
                return input;

            int seed = GetSeed(key);
            // The permutation depends only on input length and key, so Unscramble can rebuild it
            // from the scrambled string.
            int[] permutation = GeneratePermutation(input.Length, seed);

            char[] scrambled = new char[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                // Output position i takes input character perm[i]. Example: perm [2,0,1] turns
                // "abc" into "cab".
                scrambled[i] = input[permutation[i]];
            }

            return new string(scrambled);
        }

        /// <summary>
        /// Unscrambles a string using the provided key.
        /// The inverse permutation is applied to restore the original string.
        /// </summary>
        /// <param name="input">The string to be unscrambled.</param>
        /// <param name="key">The same key used during scrambling.</param>
        /// <returns>The unscrambled string.</returns>
        public static string Unscramble(string input, string key)
        {
            if (string.IsNullOrEmpty(input))
                return input;

            int seed = GetSeed(key);
            int[] permutation = GeneratePermutation(input.Length, seed);
            int[] inverse = InvertPermutation(permutation);

            char[] unscrambled = new char[input.Length];
            for (int i = 0; i < input.Length; i++)
            {
                // With inverse [1,2,0], "cab" becomes "abc" again.
                unscrambled[i] = input[inverse[i]];
            }

            return new string(unscrambled);
        }

        /// <summary>
        /// Derives an integer seed from the key string.
        /// This is done by simple polynomial accumulation.
        /// </summary>
        private static int GetSeed(string key)
        {
            int seed = 0;
            foreach (char c in key)
            {
                // Accumulate using a multiplier typical in hash functions.
                seed = (seed * 31 + c) & 0x7FFFFFFF; // Ensure non-negative seed.
            }
            return seed;
        }

        /// <summary>
        /// Generates a deterministic permutation using the seed.
        /// Uses a Fisher-Yates shuffle with a simple linear congruential generator,
        /// ensuring reproducibility.
        /// </summary>
        private static int[] GeneratePermutation(int length, int seed)
        {
            int[] perm = new int[length];
            for (int i = 0; i < length; i++)
                perm[i] = i;

            // Linear Congruential Generator parameters.
            int a = 1103515245;
            int c = 12345;
            int m = int.MaxValue; // Modulus (0x7FFFFFFF).

            // Fisher-Yates shuffle.
            for (int i = length - 1; i > 0; i--)
            {
                // a * seed overflows int and wraps. The mask brings the value back into
                // 0..int.MaxValue. Changing any of these constants breaks every string already
                // scrambled.
                seed = (a * seed + c) & m;
                // j always falls in 0..i, so the swap stays inside the array.
                int j = seed % (i + 1);
                // Swap perm[i] with perm[j].
                int temp = perm[i];
                perm[i] = perm[j];
                perm[j] = temp;
            }

            return perm;
        }

        /// <summary>
        /// Computes the inverse of a given permutation.
        /// </summary>
        private static int[] InvertPermutation(int[] perm)
        {
            int length = perm.Length;
            int[] inverse = new int[length];
            for (int i = 0; i < length; i++)
            {
                // perm must hold each index 0..length-1 exactly once for this to be a true
                // inverse.
                inverse[perm[i]] = i;
            }
            return inverse;
        }
    }
}
