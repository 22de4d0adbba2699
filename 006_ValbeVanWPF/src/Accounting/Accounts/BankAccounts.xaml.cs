/*
 * Shows account balances in a list and acts on the selected rows through menu handlers: add, edit,
 * merge, delete, opening balance, transfer, and income or expenditure. Each action opens a dialog
 * built on the shared repository _rep or calls it directly, then calls LoadAccounts when the
 * dialog returns true or the repository call completes. The list's ItemsSource is the only store
 * of rows; Models reads it back and replaces it, and header clicks re-sort through it. Most
 * handlers catch exceptions and show them with App.Alert.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Accounting.Accounts
{
    using Account = ValbeVan.Repository.Account;
    /// <summary>
    /// Interaction logic for BankAccounts.xaml
    /// </summary>
    public partial class BankAccounts : UserControl
    {
        /// <summary>
        /// One repository instance, shared by this control and every dialog it opens.
        /// </summary>
        readonly Account _rep = new Account();
        /// <summary>
        /// Sort direction and column path kept between header clicks; OrderGridView updates both
        /// through ref.
        /// </summary>
        bool _descending;
        string _path = string.Empty;
        public BankAccounts()
        {
            try
            {
                InitializeComponent();
                // Only admins reach this line, and the merge menu takes the control's own current
                // visibility rather than a fixed value.
                if (App.CurrentUser.HasRole(Roles.Admin))
                {
                    lmMerge.Visibility = this.Visibility;
                }
                // Staff account menu item and button appear only when the configuration enables
                // staff accounts.
                if (App.Config.EnableStaffAccount)
                {
                    lmStaff.Visibility = Visibility.Visible;
                    btnAddStaff.Visibility = Visibility.Visible;
                }
                // Loading inside the try means a repository failure shows an alert instead of
                // failing construction.
                LoadAccounts();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        public void LoadAccounts()
        {
            // ToList runs the query here, so database errors surface inside the callers' try
            // blocks.
            Models = _rep.GetAccountBalances().ToList();
        }

        protected List<AccountBalance> Models
        {
            // Returns null until the first successful load, because ItemsSource starts unset.
            get => (List<AccountBalance>)lst.ItemsSource;
            set
            {
                // Clearing first forces a rebind even when the same list comes back, and ToList
                // hands the view a new list separate from the caller's.
                lst.ItemsSource = null;
                lst.ItemsSource = value.ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        #region GRID/LIST VIEW Events

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The sorted result is assigned back through Models, so the list rebinds in the new
            // order.
            Models = Common.OrderGridView<AccountBalance>(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        #endregion
        #region GENERIC MENU EVENTS

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Add dialog for a new account; the list reloads only when it closes with a true
                // result.
                Window diag = new BankAccountDialog(_rep);
                diag.ShowDialog();
                if (diag.DialogResult.Value == true)
                {
                    LoadAccounts();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmStaff_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same flow as lmNew_Click, but with the staff account dialog.
                Window diag = new StaffAccountDialog(_rep);
                diag.ShowDialog();
                if (diag.DialogResult.Value == true)
                {
                    LoadAccounts();
                }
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
                if (lst.SelectedIndex >= 0)
                {
                    // Fetches the full account by id instead of editing the balance row.
                    var obj = _rep.GetAccount(((AccountBalance)lst.SelectedItem).AccountId);
                    // An account with id above 20 and at least one staff account returns silently
                    // with no dialog; a null StaffAccounts compares as false, so editing goes
                    // ahead.
                    if (obj.AccountId > 20 && obj.StaffAccounts?.Count() > 0)
                    {
                        return;
                    }
                    Window diag = new BankAccountDialog(_rep, obj);
                    diag.ShowDialog();
                    if (diag.DialogResult.Value == true)
                    {
                        LoadAccounts();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmMerge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // The index check only ensures at least one row; every selected row takes part
                    // in the merge.
                    var accounts = lst.SelectedItems.Cast<AccountBalance>().ToList();
                    if (accounts.Any(x => x.IsStaffAccount))
                    {
                        throw new InvalidOperationException("your selection contains one or more staff accounts, which cannot be merged.");
                    }
                    // Only TypeId is compared, each against the first selected account.
                    if (accounts.Any(x => x.TypeId != accounts.First().TypeId))
                    {
                        throw new InvalidOperationException("all selected accounts are not off the same type and under the same ledger.");
                    }
                    // The user picks the target from the selected accounts only; Id carries the
                    // AccountId so the lookup below can find it again.
                    var diag = new SelectDialog(accounts.Select(x => new ListItem { Id = x.AccountId, Description = x.Description, Key = x.UniversalId }).ToList());
                    diag.ShowDialog();
                    if (diag.DialogResult == true)
                    {
                        // The confirmation names the target and then lists every selected
                        // description, one per line.
                        if (App.Alert(@"Are you sure you want to merge these accounts into " + diag.Item.Description + " because this action cannot be reversed" + "\n" + string.Join("\n", accounts.Select(x => x.Description)), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // The whole selection, target included, is passed along with the
                            // chosen target.
                            _rep.Merge(accounts, accounts.First(x => x.AccountId == diag.Item.Id));
                            LoadAccounts();
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                App.Alert("Accounts could not be merged, " + ex.Message);
            }
        }
        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // Loads the account view, which is also the object handed to Delete.
                    var obj = _rep.GetAccountView(((AccountBalance)lst.SelectedItem).AccountId);
                    // Ids of 20 or below return without any prompt.
                    if (obj.AccountId <= 20)
                    {
                        return;
                    }
                    if (App.Alert(@"Are you sure you want to delete " + obj.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        _rep.Delete(obj);
                        LoadAccounts();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }
        private void lmOpeningBal_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (AccountBalance)lst.SelectedItem;
                    // Read once so the remarks text uses a single timestamp.
                    var date = Shared.Now;
                    // The Cash account and any account with a positive balance are refused. Zero or
                    // negative balances may still receive an opening balance.
                    if (model.AccountId == (int)ValbeVan.Common.Enums.Accounts.Cash || model.Balance > 0)
                    {
                        throw new InvalidOperationException("You cannot set opening balance for this account because its not empty");
                    }
                    OpeningBalanceDialog diag = new OpeningBalanceDialog();
                    // Only a suggested remark; the user may edit it, and the dialog's Remarks
                    // value is what gets posted.
                    diag.txtRemarks.Text = string.Format("Opening balance on {0} - {1:dd MMM yyy}", model.Description, date);
                    diag.ShowDialog();
                    if (diag.DialogResult.Value)
                    {

                        // Posting also records the configured store id, the current user and the
                        // current POS.
                        _rep.PostOpeningBalance(diag.Amount, diag.Remarks, model.AccountId, App.AppSettings.Store.Id, App.CurrentUser, App.CurrentPOS);
                        LoadAccounts();
                    }
                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void lmTransferFrom_Click(object sender, RoutedEventArgs e)
        {
            Transfer(true);
        }
        private void lmTransferTo_Click(object sender, RoutedEventArgs e)
        {
            Transfer(false);
        }
        /// <summary>
        /// TransferFrom passes true and TransferTo passes false; the dialog takes the direction
        /// from this flag.
        /// </summary>
        private void Transfer(bool from)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (AccountBalance)lst.SelectedItem;
                    Window diag = new CashTransferDialog(_rep, model, from);
                    diag.ShowDialog();
                    if (diag.DialogResult.Value)
                    {
                        this.LoadAccounts();
                    }
                }

            }
            catch (Exception ex)
            {

                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// isIncome is true from the income menu and false from the expenditure menu, and picks the
        /// dialog's mode.
        /// </summary>
        private void DoIncomeOrExpense(bool isIncome)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (AccountBalance)lst.SelectedItem;
                    Window diag = new IncomeExpenditureDialog(_rep, isIncome, model);
                    diag.ShowDialog();
                    if (diag.DialogResult.Value)
                    {
                        this.LoadAccounts();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmIncome_Click(object sender, RoutedEventArgs e)
        {
            DoIncomeOrExpense(true);
        }
        private void lmExpenditure_Click(object sender, RoutedEventArgs e)
        {
            DoIncomeOrExpense(false);
        }
        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LoadAccounts();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps 150 units for the rest of the layout, clamped at zero: a height of 600 gives
            // 450, while 120 gives 0.
            lst.Height = Math.Max(0, this.ActualHeight - 150);
        }
        #endregion
    }
}
