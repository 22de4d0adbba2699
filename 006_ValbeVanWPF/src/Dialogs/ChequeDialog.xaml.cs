/*
 * Takes a cheque payment. The amount is prefilled and the first bank account is preselected.
 * Submit checks amount, account and reference in that order, builds a cheque payment against the
 * chosen account and closes with a true result. The first failed check is shown as an alert and
 * the dialog stays open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class ChequeDialog : ModernDialog, IPaymentDialog
    {
        public ChequeDialog(decimal amount, List<Account> bankAccounts)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            txtAmount.Text = amount.ToString("N2");
            cmbAccount.ItemsSource = bankAccounts;
            // Starts on the first account, so the user need not pick one when there is only one.
            cmbAccount.SelectedIndex = 0;
        }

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
                // Zero passes; negative or non-numeric amounts do not.
                if (!decimal.TryParse(txtAmount.Text, out amount) || amount < 0)
                    throw new InvalidOperationException("Please enter a valid amount");
                if (cmbAccount.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select the account");
                if (string.IsNullOrWhiteSpace(txtRef.Text))
                    throw new InvalidOperationException("Please enter the reference");
                // The reference is trimmed both in Ref and in the description, so " 001234 "
                // becomes "Cheque 001234". No Cash part is set.
                Payment = new PaymentModel
                {
                    Type = PaymentMode.Cheque,
                    Amount = amount,
                    Ref = txtRef.Text.Trim(),
                    Description = string.Format("Cheque {0}", txtRef.Text.Trim()),
                    Date = Shared.Now,
                    AccountId = ((Account)cmbAccount.SelectedItem).AccountId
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
