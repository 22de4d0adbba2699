/*
 * Scrambles and unscrambles connection strings with an integer key taken from the current UTC
 * time. Because both directions compute the key from the clock when they are called, Deserialize
 * only recovers the text when it runs within the same UTC hour as Serialize.
 */
using System;
using ValbeVan.Permit.Tools;

namespace ValbeVan.Permit.Serializers
{
    public static class ConnectionStringSerializer
    {
        public static string Serialize(string connectionString)
        {
            return ConnectionStringScrambler.Scramble(connectionString, GetDateHash(DateTime.UtcNow));
        }

        public static string Deserialize(string serializedString)
        {
            return ConnectionStringScrambler.Unscramble(serializedString, GetDateHash(DateTime.UtcNow));
        }

        private static int GetDateHash(DateTime date)
        {
            // The minute is rounded down to a multiple of ten, but the format below keeps only
            // year through hour, so e.g. 14:07 and 14:55 give the same key.
            var skippedMinute = date.Minute / 10 * 10;
            date = new DateTime(date.Year, date.Month, date.Day, date.Hour, skippedMinute, 0, DateTimeKind.Utc);
            var dateDigit = string.Format("{0:yyyyMMddHH}", date);
            var hash = 17;

            foreach (var letter in dateDigit)
            {
                hash = hash * 31 + letter;
                hash ^= hash << 7 | hash >> 25;
            }

            var wave = Math.Abs(Math.Sin(hash * 0.0001) + Math.Cos(hash * 0.000003));
            // The modulo 90000 plus 10000 keeps the result between 10000 and 99999, which passes
            // the scrambler's positive-key check.
            return (int)(Math.Abs(wave * hash + Math.Sqrt(Math.Abs(hash ^ 11259375))) % 90000 + 10000);
        }
    }
}
