using System;
using ValbeVan.Permit.Models;

namespace ValbeVan.Permit.Tools
{
    /// <summary>
    /// A tool to scramble download key, in general don't change the scrambling method after 
    /// deploying to production, this was kept intentionally static in nature
    /// </summary>
    public static class DownloadKeyScrambler
    {
        const int min = 155;

        const int max = 205;

        /// <summary>
        /// Both the required input length and the number of characters Unscramble keeps.
        /// </summary>
        const int length = 54;

        /// <summary>
        /// Encrypts download key
        /// </summary>
        /// <param name="text">Download key to encrypt</param>
        /// <param name="secretKey">Secret key</param>
        /// <returns>Scrambled string</returns>
        public static string Scramble(string text, SecretKey secretKey)
        {
            if (string.IsNullOrEmpty(text) || text.Length != length)
            {
                throw new ArgumentException(string.Format("Text must be {0} characters long.", length), "text");
            }
            if (secretKey == null || string.IsNullOrEmpty(secretKey.Key) || secretKey.Code <= 0)
            {
                throw new ArgumentNullException("secretKey", "SecretKey must not be null and must have a valid key and code.");
            }

            // Code seeds the padding, while Key seeds the permutation. Padding is 155 to 204
            // characters.
            var keyGenerator = new Random(secretKey.Code);
            return StringObfuscator.Scramble(text + RandomKeysGenerator.Generate(keyGenerator.Next(min, max), secretKey.Code), secretKey.Key);
        }

        /// <summary>
        /// Decrypts download key
        /// </summary>
        /// <param name="scrambledText">encrypted download key</param>
        /// <returns>Download key</returns>
        public static string Unscramble(string scrambledText, SecretKey secretKey)
        {
            // Padding is appended after the text, so the first 54 characters are the key.
            // Unscrambled input shorter than that throws.
            return StringObfuscator.Unscramble(scrambledText, secretKey.Key).Substring(0, length);
        }
    }
}
