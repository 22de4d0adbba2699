/*
 * Two WPF dialogs for accounting. ChequeDialog moves a cheque payment to its next allowed status,
 * and AccountDialog creates or edits an account. ChequeDialog takes the cheque's current status
 * and offers only the statuses that may follow it. On Submit it checks the remark and, for a
 * destroyed cheque, builds a replacement payment. The caller reads Model and NewPayment after
 * ShowDialog returns true. AccountDialog loads nominal ledgers from the repository it is given,
 * can pre-fill an existing account, and saves through that repository itself before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using FirstFloor.ModernUI.Windows.Controls;

using ValbeVan.Common.Enums;
using ValbeVan.Repository;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Accounting.Accounts
{
    public partial class ChequeDialog
    {
        /// <summary>
        /// Id passed in as transactionId; it becomes the JournalId of any replacement payment built
        /// on Submit.
        /// </summary>
        private readonly int _journalId;
        /// <summary>
        /// The cheque's amount, reused as the amount of a replacement payment.
        /// </summary>
        private readonly decimal _amount;
        /// <summary>
        /// Full list of status items; the constructor filters it down to the transitions allowed
        /// from the current status.
        /// </summary>
        private readonly IEnumerable<ListItem> _statuses;

        public ChequeDialog(int transactionId, ChequeStatus status, IEnumerable<ListItem> statuses, decimal amount)
        {
            this._journalId = transactionId;
            this._statuses = statuses;
            _amount = amount;

            InitializeComponent();
            // By default the status section shows and the replacement panel hides; the switch
            // below overrides this per status.
            this.cStatus.Visibility = Visibility.Visible;
            this.cCheque.Visibility = Visibility.Collapsed;

            // Allowed moves: Received to Submitted, Submitted to Fulfilled or Dishonored,
            // Dishonored to Destroyed, Destroyed to Replaced. Fulfilled and Replaced are final and
            // get no status section.
            switch (status) {
                case ChequeStatus.Received:
                    this.cmbStatus.ItemsSource = this._statuses.Where(x => x.Id == (int)ChequeStatus.Submitted);
                    break;
                case ChequeStatus.Submitted:
                    this.cmbStatus.ItemsSource = this._statuses.Where(x => x.Id == (int)ChequeStatus.Fulfilled || x.Id == (int)ChequeStatus.Dishonored);
                    break;
                case ChequeStatus.Fulfilled:
                case ChequeStatus.Replaced:
                    this.cStatus.Visibility = Visibility.Collapsed;
                    break;
                case ChequeStatus.Dishonored:
                    this.cmbStatus.ItemsSource = this._statuses.Where(x => x.Id == (int)ChequeStatus.Destroyed);
                    break;
                // A destroyed cheque can only be replaced, so the replacement panel is shown
                // instead of the status section. cmbStatus still holds Replaced, so Model reports
                // that status.
                case ChequeStatus.Destroyed:
                    this.cmbStatus.ItemsSource = this._statuses.Where(x => x.Id == (int)ChequeStatus.Replaced);
                    this.cStatus.Visibility = Visibility.Collapsed;
                    this.cCheque.Visibility = Visibility.Visible;
                    break;
            }

            // Preselects the first allowed status, which is the only one when a single transition
            // exists.
            this.cmbStatus.SelectedIndex = 0;

            // Final statuses get no Submit button, so the dialog can only be cancelled.
            if (status != ChequeStatus.Fulfilled && status != ChequeStatus.Replaced) {
                this.Buttons = new[] 
                { 
                    new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, this.CancelButton
                };
                this.Buttons.First().Click += new RoutedEventHandler(this.Submit_Click);
            }
        }

        /// <summary>
        /// Builds a new ChequeLog on each read from the selected status item, the remark, the
        /// current user and the current time. Callers read it after the dialog closes with true.
        /// </summary>
        public ChequeLog Model {
            get {
                return new ChequeLog 
                { 
                    StatusId = ((ListItem)this.cmbStatus.SelectedItem).Id,
                    Remarks = this.txtRemarks.Text,
                    EnteredBy = App.CurrentUser.Username,
                    EnteredOn = Shared.Now,
                };
            }
        }

        public ValbeVan.Entities.Payment NewPayment { get; private set; }

        /// <summary>
        /// Nothing is stored here; setting DialogResult closes the dialog and leaves saving to the
        /// caller.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try {
                // A remark is required only while the status section is visible; for a replacement
                // the remark is written automatically below.
                if (this.cStatus.Visibility == Visibility.Visible && string.IsNullOrEmpty(this.txtRemarks.Text))
                    throw new InvalidOperationException("you must enter a remark");

                if (this.cCheque.Visibility == Visibility.Visible) {
                    // The replacement combo's index is cast straight to PaymentMode, so its item
                    // order must match the enum's values.
                    this.NewPayment = Common.GetPayment(_amount, (PaymentMode)this.cmbReplacement.SelectedIndex, false, false, string.Empty, 0);
                    this.NewPayment.JournalId = _journalId;
                    switch ((PaymentMode)this.cmbReplacement.SelectedIndex) {
                        case PaymentMode.Cash:
                            this.txtRemarks.Text = "Cheque was replaced with cash payment";
                            break;
                        case PaymentMode.Cheque:
                            // Appends the new payment's string form to the remark.
                            this.txtRemarks.Text = "Cheque was replaced with another - " + this.NewPayment;
                            break;
                        case PaymentMode.Card:
                            this.txtRemarks.Text = "Cheque was replaced with card payment";
                            break;
                    }
                }
                this.DialogResult = true;
            } catch (Exception ex) {
                // Any exception, including the checks above, is shown to the user, and
                // DialogResult stays unset, keeping the dialog open.
                App.Alert(ex.Message);
            }
        }
    }

    public partial class AccountDialog
    {
        private readonly Repository.Account _rep;
        /// <summary>
        /// Zero for a new account; the update constructor sets it to the edited account's id.
        /// </summary>
        private int _itemId;

        public AccountDialog(Repository.Account rep)
        {
            this.InitializeComponent();

            this._rep = rep;
            this.cmbNominalLedger.ItemsSource = rep.GetNominalLedgers();
            
            this.Buttons = new[] 
            { 
                new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, this.CancelButton
            };
            // Submit saves by itself, unlike ChequeDialog where the caller saves.
            this.Buttons.First().Click += new RoutedEventHandler(this.Submit_Click);
        }

        public AccountDialog(Repository.Account rep, AccountView model)
            : this(rep)
        {
            this._itemId = model.AccountId;
            this.Title = "Update Account";
            this.txtDescription.Text = model.Description;
            // Needs the ledger source to be a List<NominalLedger> containing the account's
            // NominalId, or the cast or First throws.
            this.cmbNominalLedger.SelectedItem = ((List<NominalLedger>)this.cmbNominalLedger.ItemsSource).First(x => x.NominalId == model.NominalId);
        }

        /// <summary>
        /// Every account saved from this dialog is Operational with an empty UniversalId.
        /// </summary>
        private Entities.Account Model {
            get {
                return new Entities.Account 
                { 
                    AccountId = this._itemId,
                    NominalId = ((NominalLedger)this.cmbNominalLedger.SelectedItem).NominalId,
                    Description = this.txtDescription.Text,
                    TypeId = (int)AccountType.Operational,
                    UniversalId = string.Empty
                };
            }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try {
                if (string.IsNullOrEmpty(this.txtDescription.Text))
                    throw new InvalidOperationException("please describe this account");

                // SelectedIndex is -1 when no ledger is chosen, which would make Model's cast of
                // SelectedItem fail.
                if (this.cmbNominalLedger.SelectedIndex < 0)
                    throw new InvalidOperationException("please select a nominal ledger");

                // Save runs only after both checks pass, and DialogResult is set only if Save does
                // not throw.
                this._rep.Save(this.Model);
                this.DialogResult = true;
            } catch (Exception ex) {
                App.Alert(ex.Message);
            }
        }
    }
}
