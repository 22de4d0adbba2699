/*
 * Shows the suppliers from the Stocks repository in a list and lets the user filter, sort, add,
 * edit, merge and delete them, and open a supplier's products. RefreshList reloads the full list
 * into _suppliers, binds it sorted by name, clears the search box and focuses the list. Add and
 * edit call it after a true dialog result; the products dialog, merge and delete call it
 * afterwards as well. Filtering and header sorting only rebind new lists through Models and leave
 * _suppliers unchanged.
 */
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Transactors
{
    using Stocks = ValbeVan.Repository.Stocks;
    public partial class Suppliers : UserControl
    {
        private readonly Stocks _rep = new Stocks();
        /// <summary>
        /// Holds the last unfiltered load, so each search keystroke filters from the full list
        /// rather than from the previous result.
        /// </summary>
        protected List<SupplierView> _suppliers;

        public Suppliers()
        {
            InitializeComponent();
            if (App.CurrentUser.HasRole(Roles.EditAndDelete))
            {
                // Users with the EditAndDelete role get the merge item's visibility set to match
                // this control's own.
                this.lmMerge.Visibility = this.Visibility;
            }
        }

        protected List<SupplierView> Models
        {
            get { return (List<SupplierView>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first forces a real rebind even when the same list instance
                // is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            _suppliers = _rep.GetSupplierViews();
            Models = _suppliers.OrderBy(x => x.FullName).ToList();
            txtQ.Text = "";
            lst.Focus();
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Matches case-insensitively on Tags, so the query "acme" matches a Tags value of
                // "ACME Ltd". Results keep load order, not name order. Any exception, such as a
                // null Tags value or a search before the first load, is swallowed and the list
                // stays as it was.
                Models = _suppliers.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception) { }
        }

        private void btnAdd_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SupplierDialog diag = new SupplierDialog(_rep);
                diag.ShowDialog();
                // Only a true result triggers a reload, so a cancelled dialog leaves the current
                // filter and sort in place.
                if (diag.DialogResult.Value)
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
                // Without a selection nothing happens and no dialog opens.
                if (lst.SelectedIndex >= 0)
                {
                    SupplierDialog diag = new SupplierDialog(_rep, (SupplierView)lst.SelectedItem);
                    diag.ShowDialog();
                    if (diag.DialogResult.Value)
                        RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmProducts_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    SupplierView v = (SupplierView)lst.SelectedItem;

                    SupplierProductsDialog diag = new SupplierProductsDialog(v.SupplierId);
                    diag.Title = v.FullName+" Products";
                    diag.ShowDialog();

                    // Reloads whatever the dialog returns, because it reports no result to check.
                    RefreshList();
                }
            }
            catch (Exception) { App.Alert("The unexpected just happened"); }
        }
        private void lmMerge_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A merge needs at least two selected suppliers; one or none does nothing.
                if (lst.SelectedItems.Count > 1)
                {
                    List<SupplierView> items = lst.SelectedItems.Cast<SupplierView>().ToList();

                    // Each selected supplier becomes a choice carrying its SupplierId and
                    // UniversalId, and the user picks the one the others are merged into.
                    Dialogs.SelectDialog diag = new Dialogs.SelectDialog(items.Select(x => new ListItem() { Id = x.SupplierId, Description = x.FullName + " " + x.MobileNo + " " + x.EmailAddress, Key = x.UniversalId }).ToList(), "", null, false) { Title = "MERGER SUPPLIERS" };
                    diag.ShowDialog();

                    if (diag.DialogResult.GetValueOrDefault())
                    {
                        if (App.Alert("Are you sure you want to merge these suppliers into\n" + diag.Item.Description + " because this action cannot be reversed\n\n- " + string.Join("\n- ", items.Select(x => x.FullName)), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                        {
                            // The picked item is mapped back by SupplierId to its view, and the
                            // whole selection, including that target, goes to Merge.
                            _rep.Merge(items, items.First(x => x.SupplierId == diag.Item.Id));
                            RefreshList();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Suppliers could not be merged, " + ex.Message);
            }
        }
        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    // Loads the full Supplier entity by id, which supplies the name shown in the
                    // prompt and the object passed to Delete.
                    Supplier s = _rep.GetSupplier(((SupplierView)lst.SelectedItem).SupplierId);
                    // Compares the chosen button by its lowercased name, so only Yes deletes.
                    if (App.Alert("Are you sure you want to delete " + s.Name, MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        _rep.Delete(s);
                        RefreshList();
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
            RefreshList();
        }

        /// <summary>
        /// Remember the last sorted column and its direction between header clicks. They are passed
        /// by ref so OrderGridView can update them.
        /// </summary>
        private string _path = string.Empty;
        private bool _descending = false;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            this.Models = Common.OrderGridView<SupplierView>(this.Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 105 units shorter than the control, clamped at zero: a height of 600
            // gives 495, and a height of 80 gives 0 rather than a negative value.
            lst.Height = Math.Max(0, this.ActualHeight - 105);
        }
    }
}
