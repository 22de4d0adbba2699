/*
 * Shows the products on the watch list, filters them by tags, and adds or removes products through
 * the repository. RefreshList reloads the full list into _products, the unfiltered source every
 * tag search runs against, and pushes it through Models, which rebinds the grid sorted by
 * description. Adding and removing both call SwitchProductItem for the watched flag and then
 * reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    /// Interaction logic for WatchItems.xaml
    /// </summary>
    public partial class WatchItems : UserControl
    {
        readonly Repository.Products _rep = new Repository.Products();
        private bool _descending;
        private string _path = string.Empty;
        /// <summary>
        /// Unfiltered result of the last reload; it stays null until the first successful one.
        /// </summary>
        public List<ValbeVan.Data.ProductView> _products;

        public WatchItems()
        {
            InitializeComponent();
        }

        #region Properties

        protected List<ValbeVan.Data.ProductView> Models
        {
            get => (List<ValbeVan.Data.ProductView>)lst.ItemsSource;
            // Always binds a new list sorted by description, so every assignment resets the row
            // order.
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = (from x in value
                                   orderby x.Description
                                   select x).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        #endregion

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // _path and _descending go by ref, so whatever the helper writes to them carries over
            // to the next header click.
            Models = Common.OrderGridView<ValbeVan.Data.ProductView>(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                _products = _rep.GetProductViews(ValbeVan.Common.Enums.ProductSwitchItem.Watched, true);
                Models = _products.ToList();
                // Clearing the search box keeps it in step with the unfiltered list just bound.
                txtQ.Text = "";
                lst.Focus();
            }
            catch { }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on Tags; a null Tags or a search before the
                // first load throws and is swallowed, leaving the shown list as it was.
                Models = _products.Where(x => x.Tags.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch { }
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The add dialog is offered the watched query with false, while the list itself
                // uses true; the chosen items' keys are then switched on.
                var d = new ValbeVan.WPF.Dialogs.AddItemsDialog(_rep.GetProductViews(ValbeVan.Common.Enums.ProductSwitchItem.Watched, false));
                d.ShowDialog();
                if (d.DialogResult == true)
                {
                    _rep.SwitchProductItem(ValbeVan.Common.Enums.ProductSwitchItem.Watched, App.CurrentUser.Username, true, d.SelectedItems.Select(x => x.Key).ToArray());
                    RefreshList();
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
                    var items = lst.SelectedItems.Cast<ValbeVan.Data.ProductView>();
                    if (App.Alert("Are you sure you want to remove the selected product(s) from watch list", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Removal is keyed by the UniversalId of each selected row, with false
                        // switching the watched flag off.
                        _rep.SwitchProductItem(ValbeVan.Common.Enums.ProductSwitchItem.Watched, App.CurrentUser.Username, false, items.Select(x => x.UniversalId).ToArray());
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Item could not be disabled, " + ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list tracks the control's height less 108, clamped at 0 so a small control never
            // sets a negative height.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
