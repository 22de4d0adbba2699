using System.Text;

namespace ValbeVan.Common.Hashing
{
    /// <summary>
    /// High-performance deterministic Alphanumeric Hash Generator.
    /// </summary>
    public static class SimpleHash
    {
        /// <summary>
        /// Generates an Alphanumeric hash from the input string.
        /// </summary>
        /// <param name="input">The string to hash.</param>
        /// <returns>Alphanumeric hash string.</returns>
        public static string Generate(string input)
        {
            // Null and empty input hash identically.
            if (input == null)
                input = string.Empty;

            // UTF8 encoding for consistency.
            byte[] bytes = Encoding.UTF8.GetBytes(input);
            
            // 64-bit state with the FNV-1a 64-bit prime: 1099511628211
            ulong hash = 5381;
            const ulong fnvPrime = 1099511628211;

            for (int i = 0; i < bytes.Length; i++)
            {
                hash = hash ^ bytes[i];
                // unchecked lets the multiply wrap modulo 2^64 instead of throwing in a checked
                // build.
                hash = unchecked(hash * fnvPrime);
                
                // Add extra bit-bending for alphanumeric distribution
                hash = RotateLeft(hash, 5);
            }

            return ToAlphaNumeric(hash);
        }

        /// <summary>
        /// Bits shifted out the top re-enter at the bottom; valid for bits 1 to 63.
        /// </summary>
        private static ulong RotateLeft(ulong value, int bits)
        {
            return (value << bits) | (value >> (64 - bits));
        }

        private static string ToAlphaNumeric(ulong value)
        {
            const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            var builder = new StringBuilder();

            do
            {
                // Base 62, most significant digit first; a 64-bit value needs at most 11 digits,
                // and zero still yields "0".
                builder.Insert(0, chars[(int)(value % 62)]);
                value /= 62;
            }
            while (value > 0);

            return builder.ToString();
        }
    }
}
