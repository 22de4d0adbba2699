/*
 * Admin list of outlet products, with add, remove, refresh, tag search and column sorting.
 * _products keeps the full set returned by GetOutletProducts, and Models, bound to lst, holds a
 * copy sorted by Description that search narrows. New products come from a dialog listing products
 * not yet in the outlet. Additions and removals are both sent by id under SalesItemType.Product,
 * after which RefreshList reloads the whole list.
 */
using ValbeVan.Data;
using ValbeVan.Repository;
using ValbeVan.WPF;
using ValbeVan.WPF.Dialogs;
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
    /// Interaction logic for OutletProducts.xaml
    /// </summary>
    public partial class OutletProducts : UserControl
    {
        readonly Repository.Products _rep = new Repository.Products();

        public OutletProducts()
        {
            InitializeComponent();
        }

        public List<ProductView> _products;

        #region Methos
        protected List<ProductView> Models
        {
            get => (List<ProductView>)lst.ItemsSource;
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        void RefreshList()
        {
            try
            {
                _products = _rep.GetOutletProducts();
                Models = _products.ToList();
                lst.Focus();
            }
            catch { }
        }

        void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Before the first load _products is null, so typing does nothing rather than
            // throwing.
            if (_products == null) return;
            Models = _products.Where(x => x.Tags.Search(txtQ.Text)).ToList();
        }

        void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only products not yet in the outlet are offered, and the ids of those chosen are
                // added in one call.
                var d = new AddItemsDialog(_rep.GetNoneOutletProducts());
                d.ShowDialog();
                if ((bool)d.DialogResult)
                {
                    _rep.AddOutletItems(ValbeVan.Common.Enums.SalesItemType.Product, d.SelectedItems.Select(x => x.Id).ToArray());
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var items = lst.SelectedItems.Cast<ProductView>();
                    if (App.Alert("Are you sure you want to remove the selected product(s) from outlet list", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        // Removal sends the ProductId of every selected row in a single call.
                        _rep.RemoveOutletItems(ValbeVan.Common.Enums.SalesItemType.Product, items.Select(x => x.ProductId).ToArray());
                        RefreshList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert("Product could not be removed, " + ex.Message);
            }
        }

        void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private string _path = string.Empty;
        private bool _descending = false;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The helper's result is bound after clearing ItemsSource, the same way the Models
            // setter rebinds. _path and _descending are passed by ref to carry the sort column and
            // direction across clicks.
            var sorted = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
            lst.ItemsSource = null;
            lst.ItemsSource = sorted;
        }
        #endregion

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Same sizing rule as the online list: 108 below ActualHeight, never below zero.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
