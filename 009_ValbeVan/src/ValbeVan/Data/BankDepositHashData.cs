/*
 * Holds the fields of a bank deposit as an immutable value and flattens them into one string in a
 * fixed field order.
 */
using System;

namespace ValbeVan.Data
{
    using ValbeVan.Common;
    using System;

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
        /// Fields are joined with no separator. The comma and dot removal applies to the whole
        /// string, so commas and dots are also dropped from Reference and GatewayRef. PaymentType
        /// appears as its integer value.
        /// </summary>
        public string Serialize()
        {
            // N2 uses the invariant culture, and the separators are then removed. For example
            // 1,234.50 becomes 123450. The date pattern "yyy" gives at least three year digits.
            return FormattableString.Invariant($"{Amount:N2}{Reference}{GatewayRef}{(int)PaymentType}{Date:yyyMMddHHmmss}")
                .Replace(",", string.Empty)
                .Replace(".", string.Empty);
        }

        /// <summary>
        /// Factory that passes its arguments straight to the constructor.
        /// </summary>
        public static BankDepositHashData Create(decimal amount, string reference, string gatewayRef, PaymentMode paymentType, DateTime date)
        {
            return new BankDepositHashData(amount, reference, gatewayRef, paymentType, date);
        }
    }
}
