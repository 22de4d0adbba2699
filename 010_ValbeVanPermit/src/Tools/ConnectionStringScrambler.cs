using System;

namespace ValbeVan.Permit.Tools
{
    /// <summary>
    /// A tool to scramble connection string, in general don't change the scrambling method after 
    /// deploying to production, this was kept intentionally static in nature
    /// </summary>
    public static class ConnectionStringScrambler
    {
        /// <summary>
        /// Padding length is drawn from min..max-1, giving 196 to 277 characters.
        /// </summary>
        const int min = 196;

        const int max = 278;

        /// <summary>
        /// Encrypts connection string
        /// </summary>
        /// <param name="connectionString">Connection string to encrypt</param>
        /// <returns>Scrambled string</returns>
        public static string Scramble(string connectionString, int key)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentException("Connection string cannot be empty.", "connectionString");
            }

            if (key <= 0)
            {
                throw new ArgumentNullException("key", "Key must not be null and must be valid.");
            }

            // Seeded by the key, so padding length and content are the same for every call with
            // the same key.
            var keyGenerator = new Random(key);

            return StringObfuscator.Scramble(
                string.Format("{0:0000}{1}{2}", connectionString.Length, connectionString, RandomKeysGenerator.Generate(keyGenerator.Next(min, max), key)), key.ToString());
        }

        /// <summary>
        /// Decrypts connection string
        /// </summary>
        /// <param name="scrambledString">encrypted connection string</param>
        /// <returns>Decrypted string that can be used to connect to database</returns>
        public static string Unscramble(string scrambledString, int key)
        {
            // Needs the same key as Scramble, or the prefix will not parse.
            var inter = StringObfuscator.Unscramble(scrambledString, key.ToString());
            var length = int.Parse(inter.Substring(0, 4));
            return inter.Substring(4, length);
        }

    }
}
