using System.Text;

namespace ValbeVan.Common.Hashing
{
    /// <summary>
    /// Deterministic alphanumeric string locker.
    /// Each character is scrambled with its position and base36 encoded
    /// into a block of at least 3 characters.
    /// No external dependencies. Fully offline.
    /// </summary>
    public static class StringLocker
    {
        public static string Lock(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            unchecked
            {
                // The seed is never updated, so each block depends only on its character and
                // index.
                int hash = 5381;
                var builder = new StringBuilder();

                // Masking to 16 bits keeps value in 0–65535, so each block is 3 or 4 characters;
                // 'A' at index 0 gives 43688, encoded "XPK".
                for (int i = 0; i < input.Length; i++)
                {
                    // XOR the current character into the seed and add its position
                    int value = (hash ^ input[i]) + (i * 31);

                    // Bit scrambling to spread similar characters apart
                    value = ((value << 5) | (value >> 3)) & 0xFFFF;

                    // --- Base36 Encoding (0-9, A-Z) ---
                    builder.Append(Base36(value));
                }

                return builder.ToString();
            }
        }

        private static string Base36(int value)
        {
            var sb = new StringBuilder();
            do
            {
                // value is never negative, so the modulo index stays in range.
                sb.Insert(0, "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[value % 36]);
                value /= 36;
            } while (value > 0);

            // Pad to a minimum length of 3
            return sb.ToString().PadLeft(3, '0');
        }
    }
}
