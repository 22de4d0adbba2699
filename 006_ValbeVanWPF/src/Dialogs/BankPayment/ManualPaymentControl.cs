/*
 * Collects a transfer entered by hand. Initialize fills the bank account list and prefills the
 * amount. Submit checks the inputs and raises PaymentCompleted with either the first problem found
 * or a transfer payment for the chosen account. Every outcome, including a failed check, goes out
 * through that one event.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Dialogs.BankPayment
{
    /// <summary>
    /// A transfer entered by hand: the bank account it went to, the amount and its reference.
    /// </summary>
    public class ManualPaymentControl : UserControl
    {
        private readonly ComboBox _cmbAccount = new ComboBox { DisplayMemberPath = "Description", Margin = new Thickness(0, 0, 0, 5) };
        private readonly TextBox _txtAmount = new TextBox { Margin = new Thickness(0, 0, 0, 5) };
        private readonly TextBox _txtReference = new TextBox { Margin = new Thickness(0, 0, 0, 5) };

        public event EventHandler<BankPaymentEventArgs> PaymentCompleted;

        public ManualPaymentControl()
        {
            var btnPay = new Button { Content = "Submit", HorizontalAlignment = HorizontalAlignment.Right };
            btnPay.Click += Pay_Click;
            var panel = new StackPanel();
            panel.Children.Add(new Label { Content = "Bank Account" });
            panel.Children.Add(_cmbAccount);
            panel.Children.Add(new Label { Content = "Amount" });
            panel.Children.Add(_txtAmount);
            panel.Children.Add(new Label { Content = "Reference" });
            panel.Children.Add(_txtReference);
            panel.Children.Add(btnPay);
            Content = panel;
        }

        public void Initialize(decimal amountPayable, List<AccountView> bankAccounts, bool authorize, bool bypassBankControl)
        {
            _cmbAccount.ItemsSource = bankAccounts;
            // A single account is preselected; with several, none is, so the user must choose.
            _cmbAccount.SelectedIndex = bankAccounts.Count == 1 ? 0 : -1;
            // Prefilled with the full amount payable as N2 text, which the user may change.
            _txtAmount.Text = amountPayable.ToString("N2");
        }

        private void Pay_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in the order account, amount, reference, and the first failure is raised
            // while the rest are skipped.
            if (_cmbAccount.SelectedIndex < 0) { PaymentCompleted?.Invoke(this, new BankPaymentEventArgs("Please select a bank account")); return; }
            // Zero, negative and non-numeric amounts are rejected.
            if (!App.IsNumeric(_txtAmount.Text) || App.ConvertDecimal(_txtAmount.Text) <= 0) { PaymentCompleted?.Invoke(this, new BankPaymentEventArgs("Please enter a valid amount")); return; }
            if (string.IsNullOrWhiteSpace(_txtReference.Text)) { PaymentCompleted?.Invoke(this, new BankPaymentEventArgs("Please enter the payment reference")); return; }

            var account = (AccountView)_cmbAccount.SelectedItem;
            var amount = App.ConvertDecimal(_txtAmount.Text);
            // This payment carries no deposit Id or gateway reference. Its description joins
            // account, reference and amount, so a typed 250 ends the text with 250.00.
            PaymentCompleted?.Invoke(this, new BankPaymentEventArgs(new PaymentModel
            {
                Type = PaymentMode.Transfer,
                AccountId = account.AccountId,
                Amount = amount,
                Cash = 0,
                Ref = _txtReference.Text,
                Description = string.Format("Transfer {0} {1} {2:N2}", account.Description, _txtReference.Text, amount),
                Date = Shared.Now
            }));
        }
    }
}
