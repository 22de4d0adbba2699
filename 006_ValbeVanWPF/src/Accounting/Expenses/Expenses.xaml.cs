/*
 * Loads the recent expense transactions newest first and filters them in memory by receipt number
 * and remarks as the user types. The full load is kept in _models, and every reload or filter goes
 * through the Models setter, which rebinds the list control. Adding runs the item dialog and then
 * the payment-mode dialog, and cancelling either one saves nothing. Editing reloads the stored
 * journal, prefills the dialog with its first line and saves it through the same Save call. Each
 * successful save reloads the list.
 */
using ValbeVan.Common.Configuration;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using ValbeVan.WPF.Sales;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Accounting.Expenses
{
    /// <summary>
    /// Interaction logic for Expenses.xaml: the expenses of the last year (Account.GetRecentExpenses).
    /// Add takes the item, cost and quantity through ExpenseDialog and the payment as the supplier
    /// payment dialog does (Common.GetPayment), then records it with Account.Save(ExpenseModel);
    /// Edit (Edit Expenses role) changes the remarks and the first line of an expense.
    /// </summary>
    public partial class Expenses : UserControl
    {
        /// <summary>
        /// One repository instance does the loading, is handed to both dialogs and performs both
        /// saves.
        /// </summary>
        private readonly Repository.Account _rep = new Repository.Account();
        /// <summary>
        /// The unfiltered result of the last load, which the search box filters without querying
        /// again; it only changes on a refresh or after a save.
        /// </summary>
        protected List<ExpenseTransaction> _models;

        /// <summary>
        /// Write-only. Clearing ItemsSource first forces the list to rebind even when the same list
        /// instance is assigned again, and the default view is then refreshed.
        /// </summary>
        protected List<ExpenseTransaction> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public Expenses()
        {
            InitializeComponent();
            // The Edit menu item is shown only to users with the EditExpenses role, and
            // lmEdit_Click checks the role again before acting.
            lmEdit.Visibility = App.CurrentUser.HasRole(Roles.EditExpenses) ? Visibility.Visible : Visibility.Collapsed;
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                // If loading throws, _models and the list keep their previous contents and the
                // alert is the only sign.
                _models = _rep.GetRecentExpenses().OrderByDescending(x => x.EnteredOn).ToList();
                Models = _models;
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Case-insensitive substring match on receipt number and remarks joined by a space, so
            // typing 'fuel' keeps a row whose remarks are 'Fuel for van'. An empty box matches
            // every row.
            Models = _models.Where(x => (x.ReceiptNo + " " + x.Remarks).ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var diag = new ExpenseDialog(_rep);
                diag.ShowDialog();
                // Cancelling the item dialog ends here and nothing is saved.
                if (!diag.DialogResult.GetValueOrDefault()) return;

                // The expense is dated now, booked to the default expenses transactor and takes
                // its remarks from the dialog.
                var model = new ExpenseModel
                {
                    Date = Shared.Now,
                    Remarks = diag.Remarks,
                    SupplierId = Defaults.Transactors.Expenses,
                    // debited as the evacuation's general expense is
                    AccountId = (int)ValbeVan.Common.Enums.Accounts.OperationalExpenses
                };
                // A new expense carries exactly one line, the dialog's model, and its total is
                // what the payment below is built for.
                model.Items.Add(diag.Model);

                // The payment modes and accounts the supplier payment dialog offers for a payment.
                var modes = Shared.GetPaymentModes(PaymentMode.Cash, PaymentMode.PosCard);
                // Only the label of the POS card entry changes, because choosing it leads to
                // picking an account. First throws if GetPaymentModes returned no POS card entry.
                modes.First(x => x.Id == (int)PaymentMode.PosCard).Description = "Select an Account";
                // Cash is preselected, and cancelling here also abandons the expense.
                var modeDiag = new SelectDialog(modes, "Payment Mode", (int)PaymentMode.Cash);
                modeDiag.ShowDialog();
                if (!modeDiag.DialogResult.GetValueOrDefault()) return;
                // The payment is built for the model's total in the chosen mode, with bank and
                // cash accounts offered.
                model.Payment = Common.GetPayment(model.Total, (PaymentMode)modeDiag.Item.Id, false, Shared.GetAccounts(AccountType.Bank, AccountType.Cash), true);
                // When staff accounts are enabled, a payment-type journal is moved to the current
                // user's staff account if the user has one; otherwise the account chosen through
                // GetPayment stays.
                if (App.Config.EnableStaffAccount && model.Payment.TypeId == (int)JournalTypes.Payment)
                {
                    var user = Shared.GetUser(App.CurrentUser.UserId);
                    if (user.Staff.StaffAccount != null)
                    {
                        model.Payment.AccountId = user.Staff.StaffAccount.AccountId;
                    }
                }

                // The expense is saved under the configured outlet, the current user and the
                // current POS.
                _rep.Save(model, App.Config.OutletId, App.CurrentUser, App.CurrentPOS);
                RefreshList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Without a selected row or without the role, the method returns without any
                // message.
                if (lst.SelectedIndex < 0 || !App.CurrentUser.HasRole(Roles.EditExpenses)) return;
                // The model is rebuilt from the stored journal, not from the list row, so the edit
                // starts from the saved data.
                var model = new ExpenseModel(_rep.GetJournal(((ExpenseTransaction)lst.SelectedItem).ExpenseTransactionId));
                var diag = new ExpenseDialog(_rep);
                diag.txtRemarks.Text = model.Remarks;
                // Only the first line is prefilled and replaced; any further lines are saved back
                // unchanged.
                var line = model.Items.FirstOrDefault();
                if (line != null)
                {
                    // Selects the item with the matching id, or leaves the combo empty if the
                    // dialog's items have none.
                    diag.cmbItems.SelectedItem = ((IEnumerable<AccountItem>)diag.cmbItems.ItemsSource).FirstOrDefault(x => x.ItemId == line.ItemId);
                    diag.txtCost.Text = line.Cost.ToString();
                    diag.txtQuantity.Quantity = line.Quantity;
                }
                diag.ShowDialog();
                if (!diag.DialogResult.GetValueOrDefault()) return;

                model.Remarks = diag.Remarks;
                // The dialog's line replaces the first line, or is added when the journal had no
                // lines.
                if (line != null) model.Items[0] = diag.Model;
                else model.Items.Add(diag.Model);
                _rep.Save(model, App.Config.OutletId, App.CurrentUser, App.CurrentPOS);
                RefreshList();
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be updated, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height less 108 pixels, and never goes below zero.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
