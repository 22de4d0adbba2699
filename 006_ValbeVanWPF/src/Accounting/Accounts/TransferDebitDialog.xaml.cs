/*
 * Moves a customer's receivable balance onto another credit customer by saving a DebitTransfer
 * with two journals. The source is the Receivable passed in, or the one loaded for a
 * consultation's patient, and the user picks the target from a searchable customer list. On load
 * the dialog shows the source name and prefills the full receivable amount. Submit_Click validates
 * the amount and the selection and then reads Model. Model builds both InternalTransfer journals
 * from the current inputs, and the result is saved through the caller's repository.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.Data;

namespace ValbeVan.WPF.Accounting.Accounts
{
    using Account = ValbeVan.Repository.Account;
    /// <summary>
    /// Interaction logic for TransferDebitDialog.xaml
    /// </summary>
    public partial class TransferDebitDialog
    {
        private readonly Account _rep;
        /// <summary>
        /// The source receivable. It supplies the title and the default amount, and its
        /// TransactorId goes on the credit journal.
        /// </summary>
        public Receivable _receivable;

        public TransferDebitDialog(Account rep, Receivable receivable)
        {
            InitializeComponent();
            _rep = rep;
            _receivable = receivable;
            // This only fills the list and leaves the selection to the user. The search button
            // also selects the first result.
            Search(cmbCustomers.Text);
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            this.Buttons.First().Click += this.Submit_Click;
        }

        /// <summary>
        /// Loads the receivable for the consultation's PatientId and then runs the main
        /// constructor.
        /// </summary>
        public TransferDebitDialog(Account rep, ConsultationView consultation):this(rep, rep.GetReceivable(consultation.PatientId))
        {

        }
        

        /// <summary>
        /// Each read builds a new transfer from the current text boxes and selection. It must be
        /// read only after a customer is selected, because the selected item is cast to
        /// CustomerModel.
        /// </summary>
        private DebitTransfer Model
        {
            get
            {
                // Both journals share this one timestamp for EnteredOn and Date.
                var date = Shared.Now;
                var customer = (CustomerModel)this.cmbCustomers.SelectedItem;
                var debit = new DebitTransfer
                {
                    CreditJournal = new Journal
                    {
                        TypeId = (int)ValbeVan.Common.Enums.JournalTypes.InternalTransfer,
                        EnteredBy = App.CurrentUser.Username,
                        EnteredOn = date,
                        Date = date,
                        ReceiptNo = Shared.MinutesSince2014,
                        PointOfSaleId = App.CurrentPOS.PointOfSaleId,
                        TransactorId = this._receivable.TransactorId,
                        StaffId = App.CurrentUser.UserId,
                        Remarks = this.txtNarration.Text,

                    },
                    DebitJournal = new Journal
                    {
                        TypeId = (int)ValbeVan.Common.Enums.JournalTypes.InternalTransfer,
                        EnteredBy = App.CurrentUser.Username,
                        EnteredOn = date,
                        Date = date,
                        ReceiptNo = Shared.MinutesSince2014,
                        PointOfSaleId = App.CurrentPOS.PointOfSaleId,
                        TransactorId = customer.Id,
                        StaffId = App.CurrentUser.UserId,
                        Remarks = this.txtNarration.Text,

                    }
                    
                };
                // Each journal balances on its own. For 500: the source gets Receivables Cr 500 and
                // Main Dr 500, and the target gets the mirror entries, Main Cr 500 and
                // Receivables Dr 500, so the debt moves on Receivables and Main nets to nothing.
                debit.CreditJournal.Ledgers.Add(new Ledger
                {
                    Credit = Convert.ToDecimal(this.txtAmount.Text),
                    Debit = 0m,
                    AccountId = (int)ValbeVan.Common.Enums.Accounts.Receivables
                });
                debit.CreditJournal.Ledgers.Add(new Ledger
                {
                    Debit = Convert.ToDecimal(this.txtAmount.Text),
                    Credit = 0m,
                    AccountId = (int)ValbeVan.Common.Enums.Accounts.Main
                });
                debit.DebitJournal.Ledgers.Add(new Ledger
                {
                    Credit = Convert.ToDecimal(this.txtAmount.Text),
                    Debit = 0m,
                    AccountId = (int)ValbeVan.Common.Enums.Accounts.Main
                });
                debit.DebitJournal.Ledgers.Add(new Ledger
                {
                    Debit = Convert.ToDecimal(this.txtAmount.Text),
                    Credit = 0m,
                    AccountId = (int)ValbeVan.Common.Enums.Accounts.Receivables
                });

                // Nothing is persisted here; Submit_Click saves the returned object.
                return debit;

            }
        }

        private void this_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Title = $"Debit transfer from {_receivable.FullName}";
                // Prefilled with the whole outstanding amount in N2 format, for example 1234.5
                // shows as "1,234.50" under an en-US culture. It is selected so that typing
                // replaces it.
                this.txtAmount.Text = _receivable.Amount.ToString("N2");
                this.txtAmount.SelectAll();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }

        private void Search(string txt)
        {
            // Replaces the list with matching credit customers without changing the selection.
            cmbCustomers.ItemsSource = Shared.SearchCreditCustomers(txt);
        }

        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Search(cmbCustomers.Text);
                cmbCustomers.SelectedIndex = 0;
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
                if (!App.IsNumeric(this.txtAmount.Text))
                {
                    throw new InvalidOperationException("Please enter a valid amount");
                }

                // Unlike a plain numeric check, this also rejects zero and negative amounts.
                if (Convert.ToDecimal(this.txtAmount.Text) <= 0)
                {
                    throw new InvalidOperationException("Please enter a valid amount");
                }

                // This check must come before Model is read, since Model casts the selected item.
                if (cmbCustomers.SelectedIndex < 0)
                {
                    throw new InvalidOperationException("Please select a customer from the list");
                }
                // The dialog closes only after the save returns. Any exception is shown and the
                // dialog stays open.
                this._rep.Save(this.Model);
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }

        }
    }
}
