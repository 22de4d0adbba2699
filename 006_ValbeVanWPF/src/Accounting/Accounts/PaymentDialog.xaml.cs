/*
 * Records a payment to a supplier, or a refund from one, as a single supplier payment journal. The
 * constructor fills the supplier and payment-mode lists, then sets a default date and voucher. A
 * caller can pass a supplier, which locks the dialog to that one record. Submit_Click checks the
 * input in a fixed order and turns the chosen mode into a Payment through Common.GetPayment. It
 * can then redirect the payment to the current user's staff account and asks the user to confirm a
 * possible duplicate. Finally it saves a PayOut through the repository that was passed in, and the
 * dialog closes only when that save succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Common.Configuration;
using ValbeVan.Common.Enums;
using ValbeVan.Data;

namespace ValbeVan.WPF.Accounting.Accounts
{
    using Account = ValbeVan.Repository.Account;
    /// <summary>
    /// Interaction logic for PaymentDialog.xaml
    /// </summary>
    public partial class PaymentDialog
    {
        /// <summary>
        /// Repository supplied by the caller; it is used only to save the PayOut in Submit_Click.
        /// </summary>
        private readonly Account _rep;
        private readonly bool _isRefund;
        private readonly bool _authNoneCash;

        public PaymentDialog(Account rep, bool isRefund, SupplierModel supplier = null)
        {
            InitializeComponent();
            this._rep = rep;
            this._isRefund = isRefund;
            // This is true only for a refund with the EnableNoneCashAuth setting on, and it is
            // passed to Common.GetPayment.
            this._authNoneCash = isRefund && App.Config.EnableNoneCashAuth;
            if (supplier == null)
            {
                // Search selects the first match, so the selection is cleared afterwards and the
                // user has to pick a supplier before submitting.
                Search(cmbTransactors.Text);
                cmbTransactors.SelectedIndex = -1;
            }
            else
            {
                // With a known supplier the combo holds only that record, preselected and not
                // editable, and the search button is hidden.
                cmbTransactors.ItemsSource = new List<SupplierModel> { supplier };
                cmbTransactors.SelectedIndex = 0;
                btnSearch.Visibility = Visibility.Collapsed;
                cmbTransactors.IsEditable = false;
                cmbTransactors.IsReadOnly = true;
                cmbTransactors.Width = 370;
            }
            if (isRefund)
            {
                // Refunds also offer MobileAccount. In both branches the first mode in the list is
                // the default.
                this.cmbPaymentModes.ItemsSource = Shared.GetPaymentModes(PaymentMode.Cash, PaymentMode.MobileAccount, PaymentMode.PosCard, PaymentMode.Advance);
                this.cmbPaymentModes.SelectedIndex = 0;
            }
            else
            {
                var modes = Shared.GetPaymentModes(PaymentMode.Cash, PaymentMode.Advance, PaymentMode.PosCard);
                // In payments the PosCard entry is relabelled in the list shown, but its Id stays
                // PosCard, which Submit_Click reads.
                modes.First(x => x.Id == (int)PaymentMode.PosCard).Description = "Select an Account";
                this.cmbPaymentModes.ItemsSource = modes;
                this.cmbPaymentModes.SelectedIndex = 0;
            }
            this.txtDate.SelectedDate = Shared.Now;
            this.txtVoucher.Text = Shared.MinutesSince2014;
            // The only extra button is Submit, wired to Submit_Click. Cancel uses the dialog's own
            // CancelButton.
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            this.Buttons.First().Click += this.Submit_Click;
        }


        /// <summary>
        /// These constructors build the SupplierModel for the locked path. They then fill in the
        /// narration, for example "Payment to " plus the name, after the main constructor has run.
        /// </summary>
        public PaymentDialog(Account rep, Payable payable, bool isRefund = false) : this(rep, isRefund, SupplierModel.Create(payable))
        {
            this.txtRemarks.Text = (isRefund ? "Refund from" : "Payment to") + " " + payable.FullName;
        }

        public PaymentDialog(Account rep, TransactorAccount transactor, bool isRefund = false) : this(rep,isRefund, SupplierModel.Create(transactor))
        {
            this.txtRemarks.Text = (isRefund ? "Refund from" : "Payment to") + " " + transactor.FullName;
        }

        /// <summary>
        /// Holds the Payment from the latest submit attempt, built from the amount, the mode and
        /// the bank and cash accounts.
        /// </summary>
        Payment Payment;

        private void Search(string txt = "")
        {
            // Replaces the list with suppliers that match the text and selects the first one.
            this.cmbTransactors.ItemsSource = Shared.SearchSuppliers(txt);
            cmbTransactors.SelectedIndex = 0;
        }

        private void BtnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Search(this.cmbTransactors.Text);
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
                // Checks run in order: numeric amount, then nonzero amount, supplier, voucher and
                // narration. The first failure is shown as an alert and nothing is saved.
                if (!App.IsNumeric(this.txtAmount.Text))
                {
                    throw new InvalidOperationException("you must enter a valid amount");
                }
                // Only zero is rejected here; a negative amount passes this check.
                if (Convert.ToDecimal(this.txtAmount.Text) == 0)
                {
                    throw new InvalidOperationException("Deposit amount cannot be zero");
                }
                if (this.cmbTransactors.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("Please select a supplier from the list");
                }
                SupplierModel supplier = (SupplierModel)this.cmbTransactors.SelectedItem;
                // Suppliers with a system transactor id are refused.
                if (supplier.Id <= Defaults.Transactors.MaxSystemId)
                {
                    throw new InvalidOperationException("Please select a valid supplier from the list");
                }
                if (string.IsNullOrEmpty(this.txtVoucher.Text))
                {
                    throw new InvalidOperationException("you must enter a valid voucher number");
                }
                decimal amount = Convert.ToDecimal(this.txtAmount.Text);
                if (string.IsNullOrEmpty(this.txtRemarks.Text))
                {
                    throw new InvalidOperationException("you must enter a valid narration");
                }
                // The mode is read from the Id of the selected list item, so the relabelled
                // PosCard entry still maps to PosCard.
                var mode = (PaymentMode)((ListItem)this.cmbPaymentModes.SelectedItem).Id;
                var accounts = Shared.GetAccounts(AccountType.Bank, AccountType.Cash);
                // The last argument is the inverse of the refund flag.
                Payment = Common.GetPayment(amount, mode, this._authNoneCash, accounts , !_isRefund);
                if (Payment.DepositId > 0)
                {
                    // When GetPayment returns a deposit, its amount replaces the typed amount in
                    // the text box, and the journal below reads the text box again.
                    this.txtAmount.Text = Payment.Amount.ToString();
                }
                // With staff accounts enabled, a Payment-type journal is redirected to the current
                // user's staff account if that user has one. Otherwise the account chosen by
                // GetPayment stays.
                if (App.Config.EnableStaffAccount && Payment.TypeId == (int)ValbeVan.Common.Enums.JournalTypes.Payment)
                {
                    var user = Shared.GetUser(App.CurrentUser.UserId);
                    if(user.Staff.StaffAccount != null)
                    {
                        Payment.AccountId = user.Staff.StaffAccount.AccountId;
                    }
                    
                }
                // The duplicate check uses the amount as typed. Answering No aborts through the
                // catch below, and nothing is saved.
                if (Shared.CheckPayment(amount, supplier.Id))
                {
                    if (App.Alert("A similar payment was found for the selected transactor, are you sure this is not a duplicate transaction?", buttons: MessageBoxButton.YesNo) == MessageBoxResult.No)
                    {
                        throw new InvalidOperationException("Cannot continue because a similar transactions was detected for the transactor.");
                    }
                }
                // The journal amount is parsed again from the text box, so after a deposit it is
                // Payment.Amount rather than the typed figure.
                var payment = new PayOut()
                {
                    Journal = JournalFactory.GetSupplierPaymentJournal(Convert.ToDecimal(this.txtAmount.Text),
                        supplier.Id, this._isRefund, this.txtVoucher.Text, this.txtRemarks.Text, Payment,
                        this.txtDate.SelectedDate.Value, App.Config.OutletId, App.CurrentUser,
                         App.CurrentPOS.PointOfSaleId, App.Config.EnableStaffAccount)
                };
                this._rep.Save(payment);
                // This is reached only after a successful save. Any earlier exception is shown and
                // leaves the dialog open for correction.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }
    }
}
