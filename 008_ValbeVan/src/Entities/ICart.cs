/*
 * Contract for a payment cart. The customer is set through SetCustomer, and payments are added one
 * at a time or cleared. Payments, Outstanding, AmountPaid and Paid can only be read.
 */
using System.Collections.Generic;
using ValbeVan.Common;
using ValbeVan.Common.Enums;

namespace ValbeVan.Entities
{
    public enum ExistingRecordType
    {
        Payment, BankDeposit
    }

    public interface ICart
    {
        string CartId { get; }
        bool IsSubmitting { get; set; }
        IReadOnlyList<PaymentModel> Payments { get; }
        decimal Outstanding { get; }
        SimpleCustomer Customer { get; }

        /// <summary>
        /// Each optional feature here, a payment schedule or credit interest, pairs an on/off flag
        /// with its settings object.
        /// </summary>
        bool IncludePaymentSchedule { get; set; }
        PaymentSchedule PaymentSchedule { get; set; }

        bool ChargeInterest { get; set; }
        CreditInterest CreditInterest { get; set; }

        string FileName { get; set; }
        PrintSize PrintSize { get; set; }

        decimal AmountPaid { get; }
        bool Paid { get; }

        void SetCustomer(SimpleCustomer customer);
        void AddPayment(PaymentModel customer);
        void ClearPayments();
    }
}
