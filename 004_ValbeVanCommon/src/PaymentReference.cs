/*
 * Models a payment reference as a source, an outlet id, a date and a unique id, with the text form
 * PREFIX|outletId|yyMMddHHmmss|uniqueId. ToString writes that form and Create(string) parses it.
 * The two implicit conversions route through these, so a reference can go wherever a string is
 * expected and back. GetPrefix and GetSourceFromPrefix map the three sources to their three-letter
 * prefixes in both directions.
 */
using System;
using System.Globalization;

namespace ValbeVan.Common
{
    public sealed class PaymentReference
    {
        private PaymentReference() { }

        public PaymentSource Source { get; private set; }

        public int OutletId { get; private set; }

        public string UniqueId { get; private set; }

        public DateTime Date { get; private set; }

        /// <summary>
        /// Builds a fresh reference stamped with the current UTC time, with UniqueId taken from
        /// Utils.GetDateCode.
        /// </summary>
        public static PaymentReference Create(PaymentSource source, int outletId, string staffId = null)
        {
            return new PaymentReference
            {
                Source = source,
                OutletId = outletId,
                Date = DateTime.UtcNow,
                UniqueId = Utils.GetDateCode()
            };
        }

        public static PaymentReference Create(string reference)
        {
            if (string.IsNullOrWhiteSpace(reference))
            {
                throw new PaymentReferenceException("Reference string cannot be null or empty.");
            }

            // Exactly four segments are required, so a unique id that contains '|' cannot be
            // parsed back.
            var parts = reference.Split('|');

            if (parts.Length != 4)
            {
                throw new PaymentReferenceException("Invalid payment reference format.");
            }

            var prefix = parts[0];
            var oid = parts[1];
            var dateStr = parts[2];
            var uid = parts[3];

            var source = GetSourceFromPrefix(prefix);
            // Change the date format based on the length of the date string
            var dateFormat = dateStr.Length == 12 ? "yyMMddHHmmss" : "yyMMdd";

            // ToString always writes 12 digits, so its output parses with the full format. Any
            // other length is tried as yyMMdd, which yields midnight of that day.
            if (!DateTime.TryParseExact(dateStr, dateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
            {
                throw new PaymentReferenceException("Invalid date format in payment reference.");
            }

            // int.Parse throws FormatException, not PaymentReferenceException, when the outlet
            // segment is not an integer.
            return new PaymentReference
            {
                Source = source,
                OutletId = int.Parse(oid, CultureInfo.InvariantCulture),
                Date = date,
                UniqueId = uid
            };
        }

        public override string ToString()
        {
            var prefix = GetPrefix(Source);
            var outletId = OutletId.ToString(CultureInfo.InvariantCulture);
            // Only whole seconds are written, so any sub-second part of Date is lost on a round
            // trip.
            var dateString = Date.ToString("yyMMddHHmmss");
            return $"{prefix}|{outletId}|{dateString}|{UniqueId}";
        }

        /// <summary>
        /// A null reference throws NullReferenceException here, because ToString is called on it.
        /// </summary>
        public static implicit operator string(PaymentReference referenceObj)
        {
            return referenceObj.ToString();
        }

        /// <summary>
        /// Assigning a malformed string throws in the same way Create(string) does.
        /// </summary>
        public static implicit operator PaymentReference(string reference)
        {
            return Create(reference);
        }

        private static string GetPrefix(PaymentSource source)
        {
            switch (source)
            {
                case PaymentSource.ValbeVan:
                    return "STO";
                case PaymentSource.Ecommerce:
                    return "ECO";
                case PaymentSource.Crm:
                    return "CRM";
                default:
                    // Every source without a prefix case lands here, so ToString throws for it.
                    throw new PaymentReferenceException($"Unknown payment source prefix: {source}");
            }
        }

        private static PaymentSource GetSourceFromPrefix(string prefix)
        {
            switch (prefix)
            {
                case "STO":
                    return PaymentSource.ValbeVan;
                case "ECO":
                    return PaymentSource.Ecommerce;
                case "CRM":
                    return PaymentSource.Crm;
                default:
                    throw new PaymentReferenceException($"Unknown payment source prefix: {prefix}");
            }
        }
    }

    public class PaymentReferenceException : Exception
    {
        public PaymentReferenceException() { }

        public PaymentReferenceException(string message) : base(message) { }
    }
}
