/*
 * Shows the pending table transactions from the Stocks repository and lets the user continue one,
 * reassign its waiter, or cancel it. Refresh reloads _models from the repository, while the search
 * box only filters that cached list. Assign and cancel are shown only to a user with a positive
 * UserId who holds the matching role. Every action refuses a completed transaction. Picking a row
 * through AddFromList sets SelectedTransaction and closes the dialog with a true result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;

namespace ValbeVan.WPF.Sales
{
    /// <summary>
    /// Interaction logic for TablesDialog.xaml
    /// </summary>
    public partial class TablesDialog
    {
        private readonly Stocks _rep;

        public TablesDialog( Stocks rep)
        {
            InitializeComponent();
            // The menu item is collapsed, not just disabled, when the user lacks the AssignTable
            // role or has no positive UserId.
            lmAssign.Visibility = App.CurrentUser.UserId > 0 && App.CurrentUser.HasRole(Roles.AssignTable)?Visibility.Visible:Visibility.Collapsed;
            lmCancel.Visibility = App.CurrentUser.UserId > 0 && App.CurrentUser.HasRole(Roles.CancelTable) ? Visibility.Visible : Visibility.Collapsed;
            _rep = rep;
        }

        private void This_Loaded(object sender, RoutedEventArgs e)
        {
            // Data loads when the window is shown, not in the constructor.
            Refresh();
        }

        public TableTransaction SelectedTransaction { get; private set; }

        /// <summary>
        /// The cached result of the last Refresh; it is null until the first successful load.
        /// </summary>
        private List<TableTransaction> _models;

        private void Refresh()
        {
            try
            {
                // Clears the filter so the reloaded list shows in full.
                txtSearch.Text = "";
                _models = _rep.GetPendingTableTransactions();
                lst.ItemsSource = _models;
            }
            catch (Exception ex)
            {
                App.Alert("Could not load active tables because " + ex.Message);
            }
        }

        private void txtSearch_OnTextChanged(object sender, string e)
        {
            // Matches each transaction's journal remarks against the search text. It filters the
            // cached list and does not call the repository.
            lst.ItemsSource = _models.Where(x => x.Journal.Remarks.Search( txtSearch.Text));
        }

        private void lmAssign_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedItem == null) return;

                // The as-cast yields null if the selected item is not a TableTransaction.
                var trns = lst.SelectedItem as TableTransaction;
                if (trns.Completed) throw new InvalidOperationException("This transaction is already finalized");

                // Only staff of this outlet who hold the Sales role are offered.
                var users = new Staffs().GetUserViews(App.Config.OutletId).Where(x => x.HasRole(Roles.Sales));
              
                // Staff are shown sorted by full name.
                var diag = new SelectDialog(users.OrderBy(x =>x.FullName));

                diag.ShowDialog();

                if (diag.DialogResult!=null && diag.DialogResult.Value)
                {
                    // The chosen Item.Id is looked up among the same users by UserId; First throws
                    // if no user matches, and the catch alerts it. After the update, the list
                    // reloads.
                    _rep.UpdateTableWaiter(trns.Id, users.First(x=>x.UserId==diag.Item.Id));
                    Refresh();
                }
            }
            catch (Exception exception)
            {
                App.Alert("Could not re-assign table because " + exception.Message);
            }
        }

        private void lmCancel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedItem == null) return;

                var trns = lst.SelectedItem as TableTransaction;
                if (trns.Completed) throw new InvalidOperationException("This transaction is already finalized");

                // Cancels only after the user answers Yes.
                if (App.Alert("Are you sure you want to cancel " + trns.Journal.Remarks, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    _rep.CancelTableTransaction(trns.Id);
                    Refresh();
                }
            }
            catch (Exception exception)
            {
                App.Alert("Could not cancel table because " + exception.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

        private void AddFromList(object sender, RoutedEventArgs e)
        {
            try
            {
                // The row's button carries its transaction as DataContext, so this works without
                // selecting the row in the list first.
                SelectedTransaction = (TableTransaction)((Button)e.Source).DataContext;
                if (SelectedTransaction.Completed) throw new InvalidOperationException("This transaction is already finalized");
                base.DialogResult = true;
            }
            catch (Exception exception)
            {
                // Shows the full exception text, not just its message.
                App.Alert(exception.ToString());
            }
        }
    }
}
