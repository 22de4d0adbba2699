/*
 * Reduces a string to a short base-62 token: each UTF-8 byte is XORed into a 64-bit state that is
 * then multiplied and rotated left by 5 bits. Null hashes like the empty string.
 */
using System.Text;

public static class SimpleHash {

    public static string Generate(string input) {
        if (input == null) input = string.Empty;
        byte[] data = System.Text.Encoding.UTF8.GetBytes(input);
        ulong hash = 5381; // DJB Hash Seed
        ulong prime = 1099511628211UL; // Prime Multiplier
        foreach (byte b in data) {
            hash ^= b;
            hash *= prime;
            hash = RotateLeft(hash, 5);
        }
        return ToAlphaNumeric(hash);
    }

    private static ulong RotateLeft(ulong value, int bits) {
        return (value << bits) | (value >> (64 - bits));
    }

    private static string ToAlphaNumeric(ulong value) {
        var chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
        var result = new StringBuilder();
        do {
            // Digits are inserted at the front, so the most significant digit comes first. A
            // 64-bit value needs at most 11 digits, and zero gives "0".
            result.Insert(0, chars[(int)(value % 62)]);
            value /= 62;
        } while (value > 0);
        return result.ToString();
    }
}
