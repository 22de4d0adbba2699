/*
 * Lets an administrator view and maintain the price levels (bulk prices) of products. Product
 * views are loaded once from the repository into _products, and the visible product list is always
 * rebuilt from that cache, either whole or filtered by the search box. Choosing a product loads
 * that product's prices into the second list. The New, Edit and Delete actions go through
 * PriceDialog or a confirmation prompt, then re-read the affected product's prices. View All
 * clears the product selection and lists every price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Repository;

namespace ValbeVan.WPF.Admin.Products
{
    /// <summary>
    ///     Interaction logic for PriceLevels.xaml
    /// </summary>
    public partial class PriceLevels : UserControl
    {
        /// <summary>
        /// Master copy of all loaded product views; filtering always starts from it, so clearing
        /// the search text restores the full list.
        /// </summary>
        public List<ProductView> _products = new List<ProductView>();
        private readonly ValbeVan.Repository.Products _rep = new ValbeVan.Repository.Products();

        /// <summary>
        /// Wraps lstProducts.ItemsSource; whatever list is assigned is shown sorted by Description,
        /// and the first row is selected.
        /// </summary>
        protected List<ProductView> Products
        {
            get { return (List<ProductView>) lstProducts.ItemsSource; }
            set
            {
                // Clearing ItemsSource first makes the control drop the previous list before the
                // new one is bound.
                lstProducts.ItemsSource = null;
                lstProducts.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
                lstProducts.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Write-only and unsorted; callers decide the order of the prices they pass.
        /// </summary>
        protected List<Price> Prices
        {
            set
            {
                lstPrices.ItemsSource = null;
                lstPrices.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstPrices.ItemsSource).Refresh();
            }
        }

        public PriceLevels()
        {
            InitializeComponent();
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        /// <summary>
        /// Reloads products from the repository and resets the search box; any failure is shown to
        /// the user and leaves the lists as they were.
        /// </summary>
        private void RefreshList()
        {
            try
            {
                _products = _rep.GetProductViews();
                Products = _products.ToList();
                txtQ.Text = "";
                lstProducts.Focus();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private ProductView GetSelectedProduct()
        {
            return (ProductView) lstProducts.SelectedItem;
        }


        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            // Filters the cached _products rather than the shown list, keeping entries whose Tags
            // pass Search against the query text.
            Products = _products.Where(x => x.Tags.Search(txtQ.Text)).ToList();
        }

        private void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The guard matters when the selection is cleared, as btnViewAll does; nothing is
                // loaded, so the all-prices view stays.
                if (lstProducts.SelectedIndex >= 0)
                {
                    var product = GetSelectedProduct();
                    // Re-reads the product by id so the heading uses the stored description, e.g.
                    // "Widget" becomes "WIDGET PRICE LEVELS / BULK PRICES".
                    var current = _rep.GetProduct(product.ProductId);
                    Heading.Text = $@"{current.Description} Price Levels / Bulk Prices".ToUpper();
                    Prices = _rep.GetPrices(current.ProductId).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex >= 0)
                {
                    var product = GetSelectedProduct();
                    // A new price is created against the selected product, whereas Edit passes an
                    // existing Price to the same dialog.
                    Window diag = new PriceDialog(_rep, _rep.GetProduct(product.ProductId));
                    diag.ShowDialog();
                    // Prices are re-read only when the dialog reports success.
                    if (diag.DialogResult.Value)
                    {
                        Prices = _rep.GetPrices(product.ProductId).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(@"Item could not be added, " + ex.Message);
            }
        }

        private void lmEdit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstPrices.SelectedIndex >= 0)
                {
                    var current = (Price) lstPrices.SelectedItem;
                    Window diag = new PriceDialog(_rep, current);
                    diag.ShowDialog();
                    if (diag.DialogResult.Value)
                    {
                        Prices = _rep.GetPrices(current.ProductId).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(@"Item could not be updated, " + ex.Message);
            }
        }

        private void lmDelete_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lstPrices.SelectedIndex >= 0)
                {
                    var current = (Price) lstPrices.SelectedItem;
                    var result = App.Alert(@"Are you sure you want to delete the selected price",
                        MessageBoxButton.YesNo);
                    // Compares the MessageBoxResult name, so only a Yes answer deletes.
                    if (result.ToString().ToLower() == "yes")
                    {
                        _rep.Delete(current);
                        // ProductId is read from the in-memory Price after deletion, so the list
                        // reloads for the same product.
                        Prices = _rep.GetPrices(current.ProductId).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(@"Item could not be deleted, " + ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            RefreshList();
        }

        private void btnViewAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The selection is cleared before Prices is set, so a selection-change handler
                // returns early and does not overwrite the all-prices list.
                lstProducts.SelectedIndex = -1;
                Heading.Text = "All Price Levels" .ToUpper();
                Prices = _rep.GetPrices().OrderBy(x => x.Product.Description).ToList();

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Fits both lists to the control's height minus fixed offsets, clamped at zero; at
            // ActualHeight 500 the products list gets 387 and the prices list 417.
            lstProducts.Height = Math.Max(0, ActualHeight - 113); 
            lstPrices.Height = Math.Max(0, ActualHeight - 83);
        }
    }
}
