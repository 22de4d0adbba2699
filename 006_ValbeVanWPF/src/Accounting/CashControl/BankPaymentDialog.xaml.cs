/*
 * Records a manual bank deposit: the user picks a bank account and optionally a transactor, then
 * enters an amount, a reference and a date. Submit validates the input, builds the deposit, stamps
 * it with a hash of its key fields and saves it through the repository passed in by the caller.
 * The transactor list is refilled by a search on demand, and the reference can be filled from a
 * separate generator dialog. A possible duplicate makes the user confirm before anything is saved.
 */
namespace ValbeVan.WPF.Accounting.CashControl
{
    using System;
    using System.Linq;
    using System.Windows;
    using ValbeVan.Common.Enums;
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using ValbeVan.Common.Hashing;
    using ValbeVan.Common.Models;
    using ValbeVan.WPF.Dialogs;
    using Account = ValbeVan.Repository.Account;
    /// <summary>
    /// Interaction logic for BankPaymentDialog.xaml
    /// </summary>
    public partial class BankPaymentDialog
    {
        /// <summary>
        /// Repository passed in by the caller; it supplies the bank accounts and transactors and
        /// saves the deposit.
        /// </summary>
        private readonly Account _rep;

        public BankPaymentDialog(Account rep)
        {
            this._rep = rep;
            this.InitializeComponent();
            this.cmbBankAccount.ItemsSource = this._rep.GetAccounts(AccountType.Bank);
            // Search selects the first match, so the next line clears that selection and the
            // dialog opens with no transactor chosen.
            this.Search(this.cmbTransactors.Text);
            this.cmbTransactors.SelectedIndex = -1;
            this.txtDate.SelectedDate = Shared.Now;

            // Submit replaces the default buttons and is marked as default, so Enter submits,
            // while the cancel button keeps its own behaviour.
            this.Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += this.Submit_Click;
        }

        private void Search(string txt = "")
        {
            this.cmbTransactors.ItemsSource = this._rep.SearchTransactors(txt);
            this.cmbTransactors.DisplayMemberPath = "FullName";
            this.cmbTransactors.SelectedIndex = 0;
        }

        private void btnSearchCustomer_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Search(this.cmbTransactors.Text);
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
                // The checks run in this order so that each Convert.ToDecimal below only sees
                // numeric text; any failed check is shown by the catch as an alert, and the dialog
                // stays open.
                if (!App.IsNumeric(this.txtAmount.Text)) throw new InvalidOperationException("you must enter a valid amount");
                if (Convert.ToDecimal(txtAmount.Text) == 0) throw new InvalidOperationException("Amount cannot be zero");
                if (string.IsNullOrEmpty(this.txtReference.Text)) throw new InvalidOperationException("Please enter a payment reference");
                if (string.IsNullOrEmpty(this.txtDate.Text)) throw new InvalidOperationException("Please select a date");
                if (this.cmbBankAccount.SelectedIndex < 0) throw new InvalidOperationException("Please select a bank account");
                // With no transactor selected the id is 0, but the typed transactor text is still
                // stored with the deposit.
                var deposit = BankDeposit.CreateManualDeposit(Convert.ToDecimal(this.txtAmount.Text), this.txtReference.Text, null,
                    PaymentMode.Cash, ((AccountView)this.cmbBankAccount.SelectedItem).AccountId, this.cmbTransactors.SelectedIndex >= 0 ? ((TransactorView)this.cmbTransactors.SelectedItem).TransactorId : 0, this.cmbTransactors.Text,
                    this.txtDate.SelectedDate.Value, App.CurrentUser.Username, "");
                // The hash covers amount, reference, gateway reference, payment type and date, so
                // two deposits that match in these fields get the same HashKey.
                var hd = BankDepositHashData.Create(deposit.Amount, deposit.Reference, deposit.GatewayRef, (PaymentMode)deposit.PaymentType, deposit.Date);
                var hasher = ObjectHasherFactory.BankDepositInstance;
                deposit.HashKey = hasher.ComputeHash(hd);

                // Saving goes ahead when no similar deposit is found or when the user answers Yes;
                // a No answer aborts through the catch.
                if (Shared.CheckBankDeposit(deposit) && App.Alert("A similar deposit was found for the selected transactor, are you sure this is not a duplicate transaction?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                    throw new InvalidOperationException("Cannot continue because a similar transactions was detected for the transactor.");
                this._rep.Save(deposit);
                // Setting DialogResult closes the dialog, and this only happens after a successful
                // save.
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void btnGenerateRef_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new PaymentRefDialog();
                dlg.ShowDialog();
                // The reference is replaced only when the generator dialog was accepted.
                if (dlg.DialogResult == true) this.txtReference.Text = dlg.PaymentRef;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
