using System;
using System.Security.Cryptography;
using System.Text;

public static class StringLocker {
    public static string Lock(string input)
    {
        // Null and empty input both give an empty string, so they cannot be told apart afterwards.
        if (string.IsNullOrEmpty(input)) return string.Empty;

        // Use a simple char-by-char transformation
        int hash = 5381; // DJB2 seed
        StringBuilder result = new StringBuilder();

        for (int i = 0; i < input.Length; i++) {
            char c = input[i];
            // The same character at a different position gives a different group. The hash seed
            // stays 5381 for every character, so only the character and its index matter.
            int mixed = (hash ^ c) + (i * 31); // mix with char and position
            mixed = (mixed << 5) | (mixed >> 3); // bit rotate
            // The mask keeps mixed between 0 and 65535. Base 36 needs at most four digits for
            // that, so a group can be three or four characters long.
            mixed = mixed & 0xffff; // limit to 16-bit space

            // Convert to Base36 for alphanumeric characters
            result.Append(Base36(mixed));
        }

        return result.ToString();
    }

    private static string Base36(int value)
    {
        const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        StringBuilder sb = new StringBuilder();
        do {
            sb.Insert(0, chars[value % 36]);
            value /= 36;
        } while (value > 0);
        // PadLeft only lengthens values below 1296, so the output length is not fixed per
        // character.
        return sb.ToString().PadLeft(3, '0'); // pad to keep length consistent
    }
}
