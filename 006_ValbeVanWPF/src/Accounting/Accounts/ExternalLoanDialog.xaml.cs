/*
 * Collects the details of a loan from a supplier, checks them, and saves the loan through the
 * Account repository that the caller passes in. The constructor fills in defaults and wires the
 * Submit button, and btnSearch_Click fills the supplier list through Search. Submit_Click
 * validates the input, builds a Payment, asks about a possible duplicate deposit, then turns an
 * ExternalLoanModel into the saved record and closes with DialogResult true. Every failure,
 * including the validation messages, is shown as an alert and leaves the dialog open for
 * correction.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Accounting.Accounts
{
    using Account = ValbeVan.Repository.Account;
    public partial class ExternalLoanDialog
    {
        private readonly Account _rep;
        private Payment Payment;

        public ExternalLoanDialog(Account rep)
        {
            _rep = rep;
            InitializeComponent();
            // Only cash, cheque and direct deposit are offered, and the first is preselected so
            // Submit always has an item to cast to ListItem.
            cmbPaymentModes.ItemsSource = Shared.GetPaymentModes(PaymentMode.Cash, PaymentMode.Cheque, PaymentMode.DirectDeposit);
            cmbPaymentModes.SelectedIndex = 0;
            txtDate.SelectedDate = Shared.Now;
            // This is only a default reference; Submit just requires the box to be non-empty, so
            // the user may overwrite it.
            txtVoucher.Text = Shared.MinutesSince2014;
            Buttons = new Button[] {
                new Button { Content = "Submit", IsDefault = true },
                CancelButton
            };

            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// Turns the combo position into a one-based schedule: the first entry gives 1, and with
        /// nothing selected (-1) it gives 0.
        /// </summary>
        private int Schedule => cmbSchedule.SelectedIndex + 1;

        private void Search(string txt = "")
        {
            cmbTransactors.ItemsSource = Shared.SearchSuppliers(txt);
            // Submit refuses to continue while no supplier is selected (index below zero).
            cmbTransactors.SelectedIndex = 0;
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Search(cmbTransactors.Text);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.IsNumeric(txtAmount.Text))
                {
                    throw new InvalidOperationException("you must enter a valid amount");
                }
                if (Convert.ToDecimal(txtAmount.Text) == 0)
                {
                    throw new InvalidOperationException("Deposit amount cannot be zero");
                }
                if (cmbTransactors.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("Please select a customer from the list");
                }
                if (string.IsNullOrEmpty(txtVoucher.Text))
                {
                    throw new InvalidOperationException("you must enter a valid reference number");
                }
                var amount = Convert.ToDecimal(txtAmount.Text);
                if (string.IsNullOrEmpty(txtRemarks.Text))
                {
                    throw new InvalidOperationException("you must enter a valid narration");
                }
                Payment = Common.GetPayment(amount, (PaymentMode)((ListItem)cmbPaymentModes.SelectedItem).Id, App.Config.EnableNoneCashAuth);
                // When the payment is tied to a deposit, its amount replaces the typed one in the
                // text box. The loan below reads the box again, so it takes the payment amount,
                // while the duplicate check still uses the typed value.
                if (Payment.DepositId > 0)
                {
                    txtAmount.Text = Payment.Amount.ToString();
                }
                var model = (SupplierModel)cmbTransactors.SelectedItem;
                // A possible duplicate only stops the save when the user answers No; Yes carries
                // on.
                if (Shared.CheckDeposit(amount, model.Id) && App.Alert("A similar deposit was found for the selected transactor, are you sure this is not a duplicate transaction?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                {
                    throw new InvalidOperationException("Cannot continue because a similar transactions was detected for the transactor.");
                }
                // The model is built with the loan account and loan expense ids taken from
                // configuration.
                var loan = new ExternalLoanModel(App.Config.LoanAccountId, App.Config.LoanExpenseId)
                {
                    Amount = Convert.ToDecimal(txtAmount.Text),
                    Schedule = Schedule,
                    Interest = Convert.ToDecimal(txtInterest.Text),
                    StartDate = txtStartDate.SelectedDate.Value,
                    Date = txtDate.SelectedDate.Value,
                    Description = txtRemarks.Text,
                    Reference = txtVoucher.Text,
                    Transactor = model
                };
                // DialogResult is set only after Save returns, so a failed save shows its message
                // and keeps the dialog open.
                _rep.Save(loan.GetExternalLoan(Payment, Shared.Now, App.Config.OutletId, App.CurrentUser, App.CurrentPOS));
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
