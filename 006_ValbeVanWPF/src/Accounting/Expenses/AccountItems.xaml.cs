/*
 * Lists expense categories, called account items, sorted by description, and adds, edits and
 * deletes them through the Account repository. Adding and editing share Edit: it asks for a
 * description in a TextDialog, then a type in a SelectDialog filled from GetAccountItemTypes. The
 * model changes only when both dialogs are confirmed. After each successful save or delete the
 * list reloads from GetAccountItems. Each handler catches its own exception and shows it with
 * App.Alert, leaving the list unchanged.
 */
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Accounting.Expenses
{
    /// <summary>
    /// Interaction logic for AccountItems.xaml: the expense categories (account items) of
    /// Account.GetAccountItems, with the types of Account.GetAccountItemTypes.
    /// </summary>
    public partial class AccountItems : UserControl
    {
        /// <summary>
        /// One repository instance serves loading, saving, deleting and the type list.
        /// </summary>
        private readonly Repository.Account _rep = new Repository.Account();

        protected List<AccountItem> Models
        {
            set
            {
                lst.ItemsSource = null;
                // Binds a sorted new list, so every caller gets description order and later
                // changes to the passed list do not reach the view.
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public AccountItems()
        {
            InitializeComponent();
            Models = _rep.GetAccountItems();
        }

        /// <summary>
        /// Asks for the description, then the type; false when either is cancelled.
        /// </summary>
        private bool Edit(AccountItem model)
        {
            // A null description opens the dialog blank; any ItemId above 0 counts as an existing
            // item and gets the update title.
            var dlg = new TextDialog(model.Description ?? string.Empty) { Title = model.ItemId > 0 ? "Update Expense Category" : "New Expense Category" };
            dlg.lbl.Content = "Description";
            dlg.ShowDialog();
            if (dlg.DialogResult != true) return false;

            // The current TypeId is passed in, presumably to preselect that type.
            var types = new SelectDialog(_rep.GetAccountItemTypes(), "Select Type", model.TypeId);
            types.ShowDialog();
            if (types.DialogResult != true) return false;

            // Both fields are written only after both dialogs succeed, so cancelling the type
            // choice leaves the description unchanged too.
            model.Description = dlg.Text.Trim();
            // The chosen item's Id becomes the model's TypeId.
            model.TypeId = types.Item.Id;
            return true;
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // UniversalId starts as an empty string rather than null; ItemId stays at its
                // default, which Edit treats as a new item.
                var model = new AccountItem { UniversalId = "" };
                if (Edit(model))
                {
                    _rep.Save(model);
                    Models = _rep.GetAccountItems();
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
                // Does nothing when no row is selected.
                if (lst.SelectedIndex >= 0)
                {
                    var selected = (AccountItem)lst.SelectedItem;
                    // Edits a copy of the selected item, so the bound row keeps its values if a
                    // dialog is cancelled or the save throws.
                    var model = new AccountItem { ItemId = selected.ItemId, Description = selected.Description, TypeId = selected.TypeId, UniversalId = selected.UniversalId };
                    if (Edit(model))
                    {
                        _rep.Save(model);
                        Models = _rep.GetAccountItems();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var model = (AccountItem)lst.SelectedItem;
                    // Only a Yes answer deletes.
                    if (App.Alert("Are you sure you want to delete " + model.Description, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // The bound item itself is passed to Delete, and the list is reloaded
                        // afterwards.
                        _rep.Delete(model);
                        Models = _rep.GetAccountItems();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be deleted, " + ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 105 pixels shorter than the control, clamped at zero because WPF does
            // not accept a negative Height.
            lst.Height = Math.Max(0, ActualHeight - 105);
        }
    }
}
