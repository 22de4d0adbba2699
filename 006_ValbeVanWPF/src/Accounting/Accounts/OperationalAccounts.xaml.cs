/*
 * Lets the user browse and maintain operational accounts. LoadAccounts fetches every account with
 * a positive AccountId into _accounts, which stays the unfiltered source. Filter narrows that list
 * by description text and nominal ledger and shows the result through Models. The menu actions
 * (new, edit, convert to cash or bank, merge, delete) call the repository and then LoadAccounts to
 * refetch. Accounts with an AccountId of 20 or less are treated as system accounts: edit, convert
 * and delete return silently for them, and merging limits how many may be selected.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Customs;
using ValbeVan.WPF.Dialogs;
using ValbeVan.Common.Extensions;

namespace ValbeVan.WPF.Accounting.Accounts
{
    /// <summary>
    /// Interaction logic for Accounts.xaml
    /// </summary>
    public partial class OperationalAccounts
    {
        private readonly Repository.Account _rep = new Repository.Account();
        /// <summary>
        /// Full account list from the last load; Filter always starts from this, never from the
        /// rows currently shown.
        /// </summary>
        private List<AccountView> _accounts = new List<AccountView>();
        /// <summary>
        /// Sort direction and column path, passed by ref to Common.OrderGridView so they carry over
        /// from one header click to the next.
        /// </summary>
        private bool _descending;
        private string _path = string.Empty;

        public OperationalAccounts()
        {
            try
            {
                InitializeComponent();

                if (App.CurrentUser.HasRole(ValbeVan.Common.Enums.Roles.MergeAccounts))
                    lmMerge.Visibility = Visibility;


                cmbLedger.ItemsSource = Report.GetNominalLedgers("All Accounts");
                // Index 0 is the "All Accounts" entry, which Filter treats as no ledger
                // restriction.
                cmbLedger.SelectedIndex = 0;

                LoadAccounts();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public void LoadAccounts()
        {
            _accounts = _rep.GetAccounts().Where(x => x.AccountId > 0).ToList();

            Models = _accounts;
        }

        protected List<AccountView> Models
        {
            // The getter returns whatever list is bound, which after filtering is the narrowed
            // list, so sorting applies to the rows on screen.
            get => (List<AccountView>) lst.ItemsSource;
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;

                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            Models = Common.OrderGridView(Models, (GridViewColumnHeader) sender, ref _path, ref _descending);
        }

        private void cmbLedger_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            Filter();
        }

        private void txtQ_OnTextChanged(object sender, string e)
        {
            Filter();
        }

        private void Filter()
        {
            try
            {
                if (_accounts == null) return;

                var source = _accounts.AsQueryable();
                if (!string.IsNullOrEmpty(txtQ.Text))
                {
                    source = source.Where(x => x.Description.Search(txtQ.Text));
                }

                // The text and ledger conditions are combined, so a row must match both; index 0
                // skips the ledger test.
                if (cmbLedger.SelectedIndex > 0)
                {
                    source = source.Where(x => x.NominalId == ((ListItem) cmbLedger.SelectedItem).Id);
                }

                Models = source.ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex);
            }
        }

        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            cmbLedger.SelectedIndex = 0;
            txtQ.Text = "";
            // Changing the combo and the text may already raise their own filter handlers; this
            // call makes sure the list is rebuilt even when neither value changed.
            Filter();
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new AccountDialog(_rep);
                dlg.ShowDialog();

                // The list is refetched only when the dialog returns true.
                if (dlg.DialogResult.Value) LoadAccounts();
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
                    var model = (AccountView) lst.SelectedItem;
                    // Returns without any message, so nothing happens on screen.
                    if (model.AccountId <= 20) return; //system account;
                    var dlg = new AccountDialog(_rep, model);
                    dlg.ShowDialog();

                    if (dlg.DialogResult.Value) LoadAccounts();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmConvertToCash_Click(object sender, RoutedEventArgs e)
        {
            ConvertAccount(ValbeVan.Common.Enums.AccountType.Cash);
        }

        private void lmConvertToBank_Click(object sender, RoutedEventArgs e)
        {
            ConvertAccount(ValbeVan.Common.Enums.AccountType.Bank);
        }

        private void ConvertAccount(ValbeVan.Common.Enums.AccountType type)
        {
            try
            {
                var model = (AccountView) lst.SelectedItem;
                if (model.AccountId <= 20) return; //system account

                if (App.Alert($"Are you sure you want to convert {model.Description} to {type.GetName()}",
                        MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // The full account is loaded by id so that only its Type changes before Save
                    // writes it back.
                    var account = _rep.GetAccount(model.AccountId);
                    account.Type = type;
                    _rep.Save(account);
                    LoadAccounts();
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
                    var accounts = lst.SelectedItems.Cast<AccountView>().ToList();

                    // Every selected account must share the first one's NominalId and TypeId; a
                    // single mismatch aborts the whole merge with the message shown by the catch.
                    if (accounts.Exists(x =>
                            x.NominalId != accounts[0].NominalId || x.TypeId != accounts.First().TypeId))
                        throw new InvalidOperationException(
                            "all selected accounts are not off the same type and under the same ledger.");

                    if (accounts.Count(x => x.AccountId <= 20) > 1)
                        throw new InvalidOperationException("You can't select more than one system account");

                    // With exactly one system account selected, it becomes the merge target
                    // directly, with no confirmation; for example, selecting accounts 5 and 42
                    // merges into 5.
                    if (accounts.Exists(x => x.AccountId <= 20))
                    {
                        _rep.Merge(accounts, accounts.First(x => x.AccountId <= 20));
                        LoadAccounts();
                    }
                    else
                    {
                        // With no system account, the user picks the target from a list showing
                        // description, nominal and balance to two decimals; the picked item's Id
                        // is then matched back to the selected accounts.
                        var diag = new SelectDialog(accounts.Select(x => new ListItem
                            {
                                Id = x.AccountId,
                                Description = $"{x.Description} {x.Nominal} - {x.Balance:N2}",
                                Key = x.UniversalId
                            }).ToList(),
                            "");

                        diag.ShowDialog();

                        // The merge runs only if a pick is confirmed and the user answers Yes to a
                        // prompt that lists every selected account.
                        if (diag.DialogResult ?? false)
                            if (App.Alert("Are you sure you want to merge these accounts into " +
                                          diag.Item.Description +
                                          " because this action cannot be reversed\n" +
                                          string.Join("\n", accounts.Select(x => x.Description)), MessageBoxButton.YesNo)
                                == MessageBoxResult.Yes)
                            {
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
                    var model = (AccountView) lst.SelectedItem;
                    if (model.AccountId <= 20) return; //system account

                    // MessageBoxResult.Yes converts to the text "Yes", so lowercasing it and
                    // comparing with "yes" accepts only a Yes answer.
                    if (App.Alert("Are you sure you want to delete " + model.Description, MessageBoxButton.YesNo)
                        .ToString().ToLower() == "yes")
                    {
                        _rep.Delete(model);
                        LoadAccounts();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            LoadAccounts();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Reserves 120 pixels outside the list and clamps at 0, so the height never goes
            // negative.
            lst.Height = Math.Max(0, ActualHeight - 120);
        }
    }
}
