using ValbeVan.Common.Enums;
using System;
using System.Globalization;

namespace ValbeVan.Common.Models
{
    /// <summary>
    /// Builds the string that is hashed for a bank deposit; field order and formatting must match
    /// on both sides of the check.
    /// </summary>
    public sealed class BankDepositHashData
    {
        public BankDepositHashData(decimal amount, string reference, string gatewayRef, PaymentMode paymentType, DateTime date)
        {
            Amount = amount;
            Reference = reference;
            GatewayRef = gatewayRef;
            PaymentType = paymentType;
            Date = date;
        }
        public decimal Amount { get; }
        public string Reference { get; }
        public string GatewayRef { get; }
        public PaymentMode PaymentType { get; }
        public DateTime Date { get; }

        /// <summary>
        /// N2 uses the invariant culture's separators, which are then stripped. For example 1234.5
        /// gives "1,234.50" and then "123450". The year format yyy gives at least three digits,
        /// such as "2025".
        /// </summary>
        public string Serialize() =>
            string.Format(CultureInfo.InvariantCulture, "{0:N2}{1}{2}{3}{4:yyyMMddHHmmss}", Amount, Reference, GatewayRef, (int)PaymentType, Date)
                .Replace(",", string.Empty)
                .Replace(".", string.Empty);

        public static BankDepositHashData Create(decimal amount, string reference, string gatewayRef, PaymentMode paymentType, DateTime date)
        {
            return new BankDepositHashData(amount, reference, gatewayRef, paymentType, date);
        }
    }
}
