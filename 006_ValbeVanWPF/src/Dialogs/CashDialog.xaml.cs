/*
 * Takes a cash payment. The amount box starts with the amount due, or with an earlier payment's
 * amount when one is passed. Submit turns a valid amount into a payment on the cash account and
 * closes with a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class CashDialog : ModernDialog, IPaymentDialog
    {
        public CashDialog(decimal amount)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            txtAmount.Text = amount.ToString("N2");
            txtAmount.Focus();
            txtAmount.SelectAll();
        }

        public CashDialog(decimal amount, PaymentModel payment) : this(amount)
        {
            // A null payment leaves the amount due in place.
            if (payment != null) txtAmount.Text = payment.Amount.ToString("N2");
        }

        /// <summary>
        /// Set only by a successful Submit, so it stays null if the dialog is cancelled.
        /// </summary>
        public PaymentModel Payment { get; private set; }

        public void DisableAmount()
        {
            txtAmount.IsEnabled = false;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                decimal amount;
                // Zero is accepted, but negatives and non-numbers are not. Thousands separators
                // from the N2 prefill, as in 1,234.50, still parse.
                if (!decimal.TryParse(txtAmount.Text, out amount) || amount < 0)
                    throw new InvalidOperationException("Please enter a valid amount");
                // The whole amount counts as cash, so Amount and Cash are equal.
                Payment = new PaymentModel
                {
                    Type = PaymentMode.Cash,
                    Amount = amount,
                    Cash = amount,
                    Description = string.Format("Cash {0:N2}", amount),
                    Date = Shared.Now,
                    AccountId = (int)Accounts.Cash
                };
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
