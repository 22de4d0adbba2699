/*
 * Carries the outcome of a bank payment control: either a payment, which marks it successful, or
 * an error message.
 */
using System;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Dialogs.BankPayment
{
    public class BankPaymentEventArgs : EventArgs
    {
        public BankPaymentEventArgs(PaymentModel payment)
        {
            IsSuccessful = true;
            Payment = payment;
        }

        /// <summary>
        /// With this constructor IsSuccessful stays false and Payment stays null.
        /// </summary>
        public BankPaymentEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public bool IsSuccessful { get; }

        public PaymentModel Payment { get; }

        public string ErrorMessage { get; }
    }
}
