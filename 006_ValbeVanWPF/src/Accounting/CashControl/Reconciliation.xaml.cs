/*
 * Lists cash audit entries for reconciliation, with column-header sorting, a text filter over each
 * entry's Tags, and a confirm action that resolves an entry with remarks. Transfers holds the full
 * list as loaded, while Models is whatever the list view currently shows. Because of that,
 * filtering always starts from the full list, and sorting reorders only what is shown. Confirming
 * is offered only to users holding the ConfirmReconciliation role, and each confirm reloads the
 * list from the repository.
 */
namespace ValbeVan.WPF.Accounting.CashControl
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using ValbeVan.WPF.Dialogs;
    using ValbeVan.Entities;
    using ValbeVan.Repository;
    using Account = ValbeVan.Repository.Account;

    /// <summary>
    /// Interaction logic for Reconciliation.xaml
    /// </summary>
    public partial class Reconciliation
    {
        private readonly Account _rep = new Account();

        /// <summary>
        /// Sort state: the binding path of the last clicked column, and whether that column is
        /// sorted descending.
        /// </summary>
        private string Path = String.Empty;
        private bool Descending = false;


        public Reconciliation()
        {
            this.InitializeComponent();
            this.lmConfirm.Visibility = App.CurrentUser.HasRole(ValbeVan.Common.Enums.Roles.ConfirmReconciliation) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Full list from the last load; sorting and filtering build new lists, so this one keeps
        /// its loaded order and content.
        /// </summary>
        protected List<CashAuditView> Transfers { get; set; }

        protected List<CashAuditView> Models
        {
            get { return (List<CashAuditView>)this.lst.ItemsSource; }
            // ItemsSource is cleared first so the view resets even when the same list instance is
            // assigned again.
            set
            {
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                this.Transfers = this._rep.GetCashAuditViews(false);
                this.Models = this.Transfers;
                this.lst.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var column = (sender as GridViewColumnHeader);
                // The sort key is the column's DisplayMemberBinding path, whose property is read
                // from each row by reflection.
                var path = ((Binding)column.Column.DisplayMemberBinding).Path.Path;
                // Clicking the same column again flips the direction, while a new column starts
                // ascending: clicking Amount, Amount, then Date sorts Amount ascending, Amount
                // descending, then Date ascending.
                if (this.Path.Equals(path, StringComparison.CurrentCultureIgnoreCase)) this.Descending = !this.Descending;
                else Descending = false;

                this.Path = path;

                this.Models = (this.Descending)
                    ? this.Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList()
                    : this.Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // The match ignores case and runs against Transfers, so each key press filters the
                // full list and drops any current sort.
                Models = Transfers.Where(x => x.Tags.ToLower().Contains(this.txtQ.Text.ToLower())).ToList();
            }
            catch
            {

            }
        }

        private void lmDetails_Click(object sender, RoutedEventArgs e)
        {

        }

        private void lmConfirm_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.lst.SelectedIndex >= 0)
                {
                    var item = (CashAuditView)this.lst.SelectedItem;
                    // Only unresolved entries can be confirmed; a resolved entry or a No answer
                    // leaves everything unchanged.
                    if (!item.Resolved && App.Alert($"You are about to confirm the selected transaction - {item.ReceiptNo},\n" +
                        $"this means the value of {item.Amount:N2} reflected in the respective account.\n\n" +
                        "Are you ready to continue?", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        var dlg = new TextDialog(false)
                        {
                            Title = "Confirm Transaction - " + item.ReceiptNo
                        };
                        dlg.tx.Text = $"You are about to confirm that the selected transaction - {item.ReceiptNo} was really completed. Please enter some remarks below.";
                        dlg.lbl.Content = "Remarks";
                        dlg.tx.Visibility = Visibility.Visible;
                        dlg.ShowDialog();
                        if (dlg.DialogResult == true)
                        {
                            // The remarks typed in the dialog are saved together with the current
                            // user, and the reload then shows the entry's new state.
                            this._rep.ResolveCashAudit(item.Id, dlg.Text, App.CurrentUser);
                            this.RefreshList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            this.RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Ties the list height to the window height, clamped at zero so a small window never
            // gives a negative height.
            this.lst.Height = Math.Max(0, this.ActualHeight - 105);
        }
    }
}
