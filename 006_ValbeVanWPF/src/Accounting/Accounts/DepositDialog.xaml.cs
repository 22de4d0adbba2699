/*
 * Records a customer deposit or refund through the Account repository passed in, inside a modal
 * dialog. The constructors fill the customer picker, either from a search or with one fixed
 * customer built from a receivable, transactor account, consultation or reserved room. They also
 * choose which payment modes are offered and set defaults for date, voucher and print size.
 * Submit_Click validates the form, builds a PaymentModel through Common.GetPayment, may swap in
 * the cashier's staff account and asks about likely duplicates. It then saves a Deposit with its
 * journal and closes with DialogResult true; any exception is shown as an alert and leaves the
 * dialog open.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using System.Windows;
using System.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Configuration;

namespace ValbeVan.WPF.Accounting.Accounts
{
    using Account = ValbeVan.Repository.Account;
    public partial class DepositDialog
    {
        /// <summary>
        /// Passed unchanged to _rep.Save; callers set it after construction and before the user
        /// submits, otherwise it stays 0.
        /// </summary>
        public int InstallmentId { get; set; }
        public DepositDialog(Account rep, bool isRefund = false, CustomerModel customer = null)
        {
            _rep = rep;
            _isRefund = isRefund;
            // Non-cash authorisation is requested only for deposits and only when the config
            // enables it; refunds always pass false to Common.GetPayment.
            _authNoneCash = (!isRefund && App.Config.EnableNoneCashAuth);

            // Must run before any named control (txDesc, cmbTransactors, cmbPaymentModes) is
            // touched below, since those are created here.
            InitializeComponent();

            #region CREATE_PAYMENT_MODE LIST AND TRANSACTORS

            if (_isRefund)
            {
                Title = @"Add a new Refund";
                // Relabels the description text supplied by the markup by replacing the word
                // "Deposit".
                txDesc.Text = txDesc.Text.Replace(@"Deposit", @"Refund");
            }
            
            if (customer == null)
            {
                // With no fixed customer the list is filled from a search on the combo's current
                // text. Search selects index 0, so the next line clears that and the user must
                // pick a customer.
                Search(cmbTransactors.Text);
                cmbTransactors.SelectedIndex = -1;
            }
            else
            {
                // A single fixed customer is preselected, and search and editing are disabled, so
                // Submit can only use this customer.
                cmbTransactors.ItemsSource = new List<CustomerModel>{customer};
                cmbTransactors.SelectedIndex = 0;
                btnSearch.Visibility = Visibility.Collapsed;
                cmbTransactors.IsEditable = false;
                cmbTransactors.IsReadOnly = true;
                cmbTransactors.Width = 370;
            }

            if (isRefund)
            {
                // Refunds offer no POS mode; Other is relabelled "Select an Account" for refunds
                // only.
                var items = Shared.GetPaymentModes(PaymentMode.Cash, PaymentMode.Other, PaymentMode.Cheque);
                // First throws if PaymentMode.Other is not in the list; the description is changed on
                // the returned item itself.
                items.First(x => x.Id == (int)PaymentMode.Other).Description = @"Select an Account";
                cmbPaymentModes.ItemsSource = items;
                cmbPaymentModes.SelectedIndex = 0;
            }
            else
            {
                // Deposits offer POS in addition to Cash, Cheque and Other; Cash or the first
                // listed mode starts selected.
                cmbPaymentModes.ItemsSource = Shared.GetPaymentModes(PaymentMode.Cash, PaymentMode.POS, PaymentMode.Cheque, PaymentMode.Other);
                cmbPaymentModes.SelectedIndex = 0;
            }
            #endregion

            txtDate.SelectedDate = Shared.Now;
            // The default reference comes from Shared.MinutesSince2014. The user may overwrite it,
            // but Submit refuses an empty one.
            txtVoucher.Text = Shared.MinutesSince2014;
            // Matches each item's Uid to the text of App.DefaultPrintSize. If none matches,
            // nothing is selected and the PrintSize property falls back to -1.
            cmbPrintSize.SelectedItem = cmbPrintSize.Items.Cast<ComboBoxItem>().FirstOrDefault(x => x.Uid == App.DefaultPrintSize.ToString());
            // Replaces the dialog's buttons with Submit and Cancel; IsDefault lets Enter trigger
            // Submit, and the handler is attached to the first array element.
            Buttons = new[]
                          {
                              new Button
                                  {
                                      Content = "Submit",
                                      IsDefault = true
                                  },
                              CancelButton
                          };
            Buttons.First().Click += Submit_Click;
        }

        /// <summary>
        /// The chained constructor runs first and fixes the customer; then the remarks are set.
        /// With format "{1} {0}", a non-refund gives "Payment from " followed by the full name.
        /// </summary>
        public DepositDialog(Account rep, Receivable receivable, bool isRefund = false)
            : this(rep, isRefund, CustomerModel.Create(receivable))
        {
            txtRemarks.Text = string.Format("{1} {0}", receivable.FullName, isRefund ? "Refund to" : "Payment from");
        }

        public DepositDialog(Account rep, TransactorAccount transactorAccount, bool isRefund = false)
            : this(rep, isRefund, CustomerModel.Create(transactorAccount))
        {
            txtRemarks.Text = string.Format("{1} {0}", transactorAccount.FullName, isRefund ? "Refund to" : "Payment from");
        }

        public DepositDialog(Account rep, ConsultationView consultation, bool isRefund = false)
            : this(rep, isRefund, CustomerModel.Create(consultation))
        {
            txtRemarks.Text = string.Format("{1} {0}", consultation.FullName, isRefund ? "Refund to" : "Payment from");
        }

        public DepositDialog(Account rep, ReservedRoom room, bool isRefund = false)
            : this(rep, isRefund, CustomerModel.Create(room))
        {
            // Room remarks also append " - " and the room's description after the guest's name.
            txtRemarks.Text = string.Format("{1} {0} - {2}", room.Guest.FullName, isRefund ? "Refund to" : "Payment from", room.Room.Description);
        }

        /// <summary>
        /// Each item's Uid is the PrintSize it stands for, as is App.DefaultPrintSize used above.
        /// </summary>
        PrintSize PrintSize { get { return (PrintSize)Convert.ToInt32(((ComboBoxItem)cmbPrintSize.SelectedItem)?.Uid ?? "-1"); } }


        /// <summary>
        /// Shared with the calling list window; Submit saves through it.
        /// </summary>
        readonly Account _rep;
        readonly bool _isRefund;
        readonly bool _authNoneCash;
        /// <summary>
        /// Set on each Submit attempt from Common.GetPayment; read again when the Deposit record is
        /// built.
        /// </summary>
        PaymentModel Payment;

        /// <summary>
        /// Loads up to 1000 customers matching txt and selects the first one, if any.
        /// </summary>
        void Search(string txt = "")
        {
            cmbTransactors.ItemsSource = Shared.SearchCustomers(txt, 1000);
            cmbTransactors.SelectedIndex = 0;
        }

        /// <summary>
        /// Search errors are shown as an alert instead of escaping the click handler.
        /// </summary>
        void BtnSearch_Click(object sender, RoutedEventArgs e)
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

        void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                #region VALIDATE INPUT 
                // IsNumeric is checked before any Convert.ToDecimal call, so the conversions below
                // do not fail on non-numeric text.
                if (!App.IsNumeric(txtAmount.Text)) { throw new InvalidOperationException("you must enter a valid amount"); }

                if(Convert.ToDecimal(txtAmount.Text) == 0)
                { throw new InvalidOperationException("Deposit amount cannot be zero"); }

                if (cmbTransactors.SelectedIndex < 0) { throw new InvalidOperationException("Please select a customer from the list"); }

                var customer = (CustomerModel)cmbTransactors.SelectedItem;

                // System transactor ids (MaxSystemId and below) are refused, as in the transactor list.
                if (customer.Id <= Defaults.Transactors.MaxSystemId) { throw new InvalidOperationException("Please select a valid customer from the list"); }
                
                if (string.IsNullOrEmpty(txtVoucher.Text)) { throw new InvalidOperationException("you must enter a valid reference number"); }                
                
                var amt = Convert.ToDecimal(txtAmount.Text);
                
                if (string.IsNullOrEmpty(txtRemarks.Text)) { throw new InvalidOperationException("you must enter a valid narration"); }

                // The selected mode's Id is cast to PaymentMode. Bank and cashier accounts are
                // offered to GetPayment, together with the refund flag and the customer's
                // description and id.
                Payment = Common.GetPayment(amt, (PaymentMode) ((ListItem) cmbPaymentModes.SelectedItem).Id, _authNoneCash, Shared.GetAccounts(AccountType.BankAccount, AccountType.Cashier),
                                _isRefund, customer.Description, customer.Id);

                // When GetPayment returns an existing deposit id, or POS goes through a configured
                // terminal provider, the amount box is overwritten with Payment.Amount. The
                // journal below reads txtAmount.Text, so it uses this amount, while the duplicate
                // check uses the typed amt.
                if (Payment.DepositId > 0 || (Payment.Type == PaymentMode.POS && App.PosTerminalSettings.Provider != POSTerminalProviders.None))
                {
                    txtAmount.Text = Payment.Amount.ToString();
                }

                #region Attach StaffAccount

                // Only cash payments are redirected, and only when staff accounts are enabled. If
                // the user has no staff account, the account chosen by GetPayment stays.
                if (App.Config.EnableStaffAccount)
                {
                    if (Payment.Type == PaymentMode.Cash)
                    {
                        var user = Shared.GetUser(App.CurrentUser.UserId);
                        
                        if(user.Staff.StaffAccount != null)
                            Payment.AccountId = user.Staff.StaffAccount.AccountId;
                    }
                }

                #endregion

                #region Test for duplicates

                // A similar deposit triggers a Yes/No prompt; answering No throws, which ends the
                // submit through the catch, and Yes continues.
                if (Shared.CheckDeposit(amt, customer.Id))
                {
                    if(App.Alert("A similar deposit was found for the selected transactor, are you sure this is not a duplicate transaction?", MessageBoxButton.YesNo) == MessageBoxResult.No)
                        throw new InvalidOperationException("Cannot continue because a similar transactions was detected for the transactor.");
                }
                #endregion


                // The record reuses Payment's DepositId. SelectedDate.Value throws if no date is
                // set, and that error also reaches the catch.
                var record = new Deposit
                {
                    DepositId = Payment.DepositId,
                    Payment = Payment,
                    Journal = JournalFactory.GetCustomerPaymentJournal(Convert.ToDecimal(txtAmount.Text), customer.Id, false, txtVoucher.Text, txtRemarks.Text, Payment, _isRefund,
                            App.Config.OutletId, txtDate.SelectedDate.Value, App.CurrentUser, App.CurrentPOS),
                };
                #endregion
                
                #region SAVE

                // Saves with the selected print size, the configured receipt printer and
                // InstallmentId.
                _rep.Save(record, PrintSize, App.AppSettings.ReceiptPrinter, InstallmentId);

                // Closing with true tells the caller that the save succeeded, so it can reload its
                // list.
                DialogResult = true;

                #endregion
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
