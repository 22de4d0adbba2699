/*
 * Holds an id with a numerator and denominator, and converts to and from the text
 * Id|Numerator|Denominator. ToString output round-trips through the string constructor.
 */
using System;
using System.Linq;

namespace ValbeVan.Common
{
    public sealed class UniversalProductMapping
    {
        public UniversalProductMapping(int id, int numerator, int denominator)
        {
            Id = id;
            Numerator = numerator;
            Denominator = denominator;
        }

        public UniversalProductMapping(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) throw new ArgumentNullException(nameof(value));

            // Every segment is parsed before the count check, so a non-numeric segment throws
            // FormatException. For example, "7|1|12" gives Id 7, Numerator 1, Denominator 12.
            var values = value.Split('|').Select(x => int.Parse(x)).ToArray();

            if (values.Length != 3) throw new ArgumentException("Invalid product value", nameof(value));

            Id = values[0];
            Numerator = values[1];
            Denominator = values[2];
        }

        public int Id { get; set; }

        public int Numerator { get; set; } = 1;

        public int Denominator { get; set; } = 1;

        public override string ToString()
        {
            return $"{Id}|{Numerator}|{Denominator}";
        }
    }
}
