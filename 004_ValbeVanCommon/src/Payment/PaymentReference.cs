/*
 * Builds, prints and parses payment references made of four pipe-separated segments: a
 * three-letter source prefix, the outlet id, a date code and a unique id. New references take the
 * current UTC time and a unique id from Utils.GetDateCode. Parsing checks the segment count, the
 * prefix and the date code, and throws PaymentReferenceException when any of these checks fails.
 * Implicit conversions let a reference be used as a string and a string be used as a reference.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Common.Utilities;
using System;
using System.Globalization;

namespace ValbeVan.Common.Payment
{
    /// <summary>
    /// Builds and parses canonical payment references in format PREFIX|OUTLET_ID|DATE_CODE|UNIQUE_ID
    /// </summary>
    public sealed class PaymentReference
    {
        private PaymentReference() { }

        public PaymentSource Source { get; private set; }

        public int OutletId { get; private set; }

        public string UniqueId { get; private set; }

        public DateTime Date { get; private set; }

        public static PaymentReference Create(PaymentSource source, int outletId, string staffId = null)
        {
            var uniqueId = Utils.GetDateCode();
            return new PaymentReference
            {
                Source = source,
                OutletId = outletId,
                Date = DateTime.UtcNow,
                UniqueId = uniqueId
            };
        }

        public static PaymentReference Create(string reference)
        {
            if (string.IsNullOrWhiteSpace(reference))
            {
                throw new PaymentReferenceException("Reference string cannot be null or empty.");
            }

            // A unique id that contains a pipe adds a segment and fails this check.
            var segments = reference.Split('|');
            if (segments.Length != 4)
            {
                throw new PaymentReferenceException("Invalid payment reference format.");
            }

            var prefix = segments[0];
            var outletId = segments[1];
            var dateCode = segments[2];
            var uniqueId = segments[3];

            var source = GetSourceFromPrefix(prefix);
            // Supports both yyMMdd and yyMMddHHmmss here
            var format = dateCode.Length == 12 ? "yyMMddHHmmss" : "yyMMdd";

            // Any length other than 12 is tried as yyMMdd, so an eight-character code fails here,
            // while a six-digit code parses to midnight.
            if (!DateTime.TryParseExact(dateCode, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var paymentDate))
            {
                throw new PaymentReferenceException("Invalid date format in payment reference.");
            }

            // The outlet segment goes through int.Parse, so a non-numeric value throws
            // FormatException rather than PaymentReferenceException.
            return new PaymentReference
            {
                Source = source,
                OutletId = int.Parse(outletId, CultureInfo.InvariantCulture),
                Date = paymentDate,
                UniqueId = uniqueId
            };
        }

        public override string ToString()
        {
            var prefix = GetPrefix(this.Source);
            var outlet = this.OutletId.ToString(CultureInfo.InvariantCulture);
            // Always writes twelve digits, so a reference parsed from a six-digit date code prints
            // back with 000000 as its time.
            var date = this.Date.ToString("yyMMddHHmmss");
            return prefix + "|" + outlet + "|" + date + "|" + this.UniqueId;
        }

        public static implicit operator string(PaymentReference referenceObj)
        {
            return referenceObj.ToString();
        }

        /// <summary>
        /// Converting from a string runs the full parse, so an invalid string throws during the
        /// assignment itself.
        /// </summary>
        public static implicit operator PaymentReference(string reference)
        {
            return PaymentReference.Create(reference);
        }

        private static string GetPrefix(PaymentSource source) => source switch
        {
            PaymentSource.ValbeVan => "STO",
            PaymentSource.Ecommerce => "ECO",
            PaymentSource.Crm => "CRM",
            _ => throw new PaymentReferenceException($"Unknown payment source prefix: {source}")
        };

        /// <summary>
        /// Must stay the inverse of GetPrefix; matching is case-sensitive, so "sto" is rejected.
        /// </summary>
        private static PaymentSource GetSourceFromPrefix(string prefix) => prefix switch
        {
            "STO" => PaymentSource.ValbeVan,
            "ECO" => PaymentSource.Ecommerce,
            "CRM" => PaymentSource.Crm,
            _ => throw new PaymentReferenceException("Unknown payment source prefix: " + prefix)
        };
    }

    /// <summary>
    /// Thrown for a malformed reference or an unmapped source and carries only a message.
    /// </summary>
    public class PaymentReferenceException : Exception
    {
        public PaymentReferenceException()
        {
        }

        public PaymentReferenceException(string message) : base(message)
        {
        }
    }
}
