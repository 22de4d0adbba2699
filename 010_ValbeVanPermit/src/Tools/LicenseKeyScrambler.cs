using System;
using System.Linq;

namespace ValbeVan.Permit.Tools
{
    /// <summary>
    /// A tool to scramble license keys, in general don't change the scrambling method after 
    /// deploying to production.
    /// </summary>
    public static class LicenseKeyScrambler
    {
        /// <summary>
        /// Padding length is drawn from 482..547. With the 54-character key the total is at most
        /// 601, inside KeyShuffler's 672 limit.
        /// </summary>
        const int min = 482;

        const int max = 548;

        /// <summary>
        /// Encrypts license keys
        /// </summary>
        /// <param name="text">License key to encrypt</param>
        /// <returns>Scrambled string</returns>
        public static string Scramble(string text, int _code, PersistLicenseVersion version)
        {
            // Version00 and Version01 take exactly 25 characters, Version02 exactly 54.
            var length = GetLength(version);
            if (string.IsNullOrEmpty(text) || text.Length != length)
            {
                throw new ArgumentException(string.Format("Text must be {0} characters long.", length), "text");
            }
            if (_code <= 0)
            {
                throw new ArgumentOutOfRangeException("_code", "Code must be a positive integer.");
            }

            var keyGenerator = new Random(_code);
            // Code seeds the padding count, the padding content and the shuffle.
            return KeyShuffler.Shuffle(text + RandomKeysGenerator.Generate(keyGenerator.Next(min, max), _code), _code);
        }

        /// <summary>
        /// Decrypts license keys
        /// </summary>
        /// <param name="scrambledText">encrypted license keys</param>
        /// <returns>License keys</returns>
        public static string Unscramble(string scrambledText, int _code, PersistLicenseVersion version)
        {
            // The original text comes before the padding, so the first GetLength characters are
            // the key.
            return KeyShuffler.Unshuffle(scrambledText, _code).Substring(0, GetLength(version));
        }

        private static int GetLength(PersistLicenseVersion version)
        {
            switch (version)
            {
                case PersistLicenseVersion.Version00:
                    return 25;
                case PersistLicenseVersion.Version01:
                    return 25;
                case PersistLicenseVersion.Version02:
                    return 54;
            }
            throw new ArgumentOutOfRangeException("version", "Unknown license version");
        }
    }
}
