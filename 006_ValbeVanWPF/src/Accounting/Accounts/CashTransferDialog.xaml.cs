/*
 * Records a transfer of money between cash and bank accounts. A constructor loads the cash and
 * bank accounts from the repository and passes two subsets to Init, which builds the UI, fills
 * both combo boxes, stamps the current time and a generated journal reference, and wires the
 * Submit button. Submit_Click checks the inputs and passes the amount, both accounts, date,
 * voucher and session details to PostCashTransfer. DialogResult is set to true only after that
 * call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Accounting.Accounts
{
    /// <summary>
    /// Interaction logic for CashTransferDialog.xaml
    /// </summary>
    public partial class CashTransferDialog : ModernDialog
    {
        private readonly Repository.Account _rep;

        public CashTransferDialog(Repository.Account rep)
        {
            _rep = rep;
            var accounts = rep.GetAccounts(ValbeVan.Common.Enums.AccountType.Cash,
                ValbeVan.Common.Enums.AccountType.Bank);

            // Bank accounts fill the credit combo (the destination) and cash accounts fill the
            // debit combo (the originating side), because Init puts its first argument in
            // cmbCreditAccount.
            Init(accounts.Where(x => x.Type == ValbeVan.Common.Enums.AccountType.Bank),
                accounts.Where(x => x.Type == ValbeVan.Common.Enums.AccountType.Cash));
        }

        public CashTransferDialog(Repository.Account rep, AccountBalance model, bool isFromAccount)
        {
            _rep = rep;
            var accounts =
                rep.GetAccounts(ValbeVan.Common.Enums.AccountType.Cash, ValbeVan.Common.Enums.AccountType.Bank);

            // With isFromAccount, the given account is the only entry in the debit (originating)
            // combo; otherwise it is the only entry in the credit (destination) combo, and every
            // other cash or bank account fills the opposite box.
            if (isFromAccount)
            {
                Init(accounts.Where(x => x.AccountId != model.AccountId),
                    accounts.Where(x => x.AccountId == model.AccountId));
                // Init leaves a one-item combo unselected, so the lone account is selected here,
                // after Init has created the controls.
                cmbDebitAccount.SelectedIndex = 0;
            }
            else
            {
                Init(accounts.Where(x => x.AccountId == model.AccountId),
                    accounts.Where(x => x.AccountId != model.AccountId));
                cmbCreditAccount.SelectedIndex = 0;
            }
        }

        private void Init(IEnumerable<AccountView> fromAccounts, IEnumerable<AccountView> toAccounts)
        {
            InitializeComponent();
            cmbCreditAccount.ItemsSource = fromAccounts.ToList();
            // The first item is preselected only when there are two or more choices; with exactly
            // one item, such as a store with a single bank account, the index stays -1.
            cmbCreditAccount.SelectedIndex = fromAccounts.Count() > 1 ? 0 : -1;
            cmbDebitAccount.ItemsSource = toAccounts.ToList();
            cmbDebitAccount.SelectedIndex = toAccounts.Count() > 1 ? 0 : -1;

            txtDateTime.Text = Shared.Now.ToString();
            txtVoucher.Text = Shared.GenerateJournalRef();

            // Replaces the dialog's buttons with a Submit button, which Enter triggers because
            // IsDefault is set, followed by the standard cancel button; the click handler is
            // attached to that first entry.
            Buttons = new[] {new Button {Content = "Submit", IsDefault = true}, CancelButton};

            Buttons.First().Click += Submit_Click;
        }

        private decimal Amount => Convert.ToDecimal(txtAmount.Text);

        private string Voucher => txtVoucher.Text;

        private string Remarks =>
            "Cash transfer from " + ((AccountView) cmbDebitAccount.SelectedItem).Description + " to " +
            ((AccountView) cmbCreditAccount.SelectedItem).Description;

        private AccountView FromAccount => (AccountView) cmbDebitAccount.SelectedItem;

        private AccountView ToAccount => (AccountView) cmbCreditAccount.SelectedItem;

        private DateTime Date => Convert.ToDateTime(txtDateTime.Text);

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.IsNumeric(txtAmount.Text))
                    throw new InvalidOperationException("you must enter a valid amount");

                if (Convert.ToDecimal(txtAmount.Text) == 0) throw new InvalidOperationException("Amount cannot be zero");

                if (string.IsNullOrEmpty(txtVoucher.Text)) throw new InvalidOperationException("Please enter voucher number");
                if (string.IsNullOrEmpty(txtDateTime.Text)) throw new InvalidOperationException("Please select a date");

                if (cmbDebitAccount.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select the originating account");
                if (cmbCreditAccount.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select the destination account");

                // Any exception from the checks, the text conversions or the posting is caught
                // below and its message shown, leaving the dialog open.
                _rep.PostCashTransfer(Amount, Remarks, FromAccount, ToAccount, Date, Voucher, App.AppSettings.Store.Id,
                    App.CurrentUser, App.CurrentPOS);
                DialogResult = true;
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
    }
}
