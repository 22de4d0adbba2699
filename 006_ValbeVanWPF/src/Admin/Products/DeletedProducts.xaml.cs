/*
 * Loads the inactive products sorted by description and filters them in memory by code and
 * description. It restores any multi-selection after confirmation. Each chosen product gets its
 * own SetProductStatus call, and the list then reloads once from the repository.
 */
using ValbeVan.Data;
using ValbeVan.Entities;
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
    /// Interaction logic for DeletedProducts.xaml: the inactive products of
    /// Products.GetDeletedProductViews; Restore turns them active again with SetProductStatus.
    /// </summary>
    public partial class DeletedProducts : UserControl
    {
        private readonly Repository.Products _rep = new Repository.Products();
        /// <summary>
        /// The last full load, which txtQ_KeyUp filters without querying again.
        /// </summary>
        protected List<ProductView> _models;

        /// <summary>
        /// Clearing ItemsSource first forces a rebind even when the same list is assigned again.
        /// </summary>
        protected List<ProductView> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public DeletedProducts()
        {
            InitializeComponent();
            RefreshList();
        }

        private void RefreshList()
        {
            try
            {
                _models = _rep.GetDeletedProductViews().OrderBy(x => x.Description).ToList();
                Models = _models;
            }
            catch (Exception ex)
            {
                App.Alert("Failed to load items, " + ex.Message);
            }
        }

        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            Models = _models.Where(x => (x.Code + " " + x.Description).ToLower().Contains(txtQ.Text.ToLower())).ToList();
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void lmRestore_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Works on every selected row, not only the focused one; with nothing selected,
                // nothing happens.
                var items = lst.SelectedItems.Cast<ProductView>().ToList();
                // The confirmation lists each description on its own line after a dash, such as '-
                // Sugar' and then '- Salt'.
                if (items.Count > 0 && App.Alert("Are you sure you want to restore these items\n" + "\n- " + string.Join("\n- ", items.Select(x => x.Description)), MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                {
                    // SetProductStatus sets Active to the inverse of the value passed.
                    foreach (var item in items)
                    {
                        // Only the id, the status flag and the username are set on the Product
                        // passed. If a call throws partway, the products before it stay restored
                        // and the list is not reloaded.
                        _rep.SetProductStatus(new Product { ProductId = item.ProductId, Active = false, UpdatedBy = App.CurrentUser.Username });
                    }
                    RefreshList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height less 108 pixels, and never goes below zero.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
