/*
 * A WPF user control lists products from the stock repository and, for the selected product, its
 * stock-in entries, and lets the user change the cost of an entry that is not a supply through a
 * price dialog. Loading fills the product list, whose setter sorts by description and selects the
 * first item. That selection change stores the product id in a shared field and loads the
 * product's entries. Item refreshes and cost updates read the same field. Column header clicks
 * re-sort the entries using path and direction fields kept between clicks.
 */
using Microsoft.Win32;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;



namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for UpdateCost.xaml
    /// </summary>
    public partial class UpdateMarginCost : UserControl
    {
        #region Data

        readonly Repository.Stocks _rep = new Repository.Stocks();

        /// <summary>
        /// Full unfiltered product list, so each search filters from it and not from the list
        /// already on screen.
        /// </summary>
        List<Product> _products;

        /// <summary>
        /// Sort path, passed by reference to Common.OrderGridView together with _descending so that
        /// the sort state carries over between header clicks.
        /// </summary>
        private string _path = string.Empty;

        /// <summary>
        /// Zero until a product is first selected. RefreshItems and the cost update read it.
        /// </summary>
        int _selectedProductId;

        bool _descending;

        #endregion

        #region Constructor

        public UpdateMarginCost()
        {
            InitializeComponent();

        }
        #endregion


        #region Properties

        protected List<Product> Products
        {
            // Returns null before the setter has first run.
            get { return (List<Product>)(lstProducts.ItemsSource); }
            set
            {
                lstProducts.ItemsSource = null;

                lstProducts.ItemsSource = value.OrderBy(x => x.Description).ToList();

                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();

                // Selecting index 0 raises SelectionChanged, which loads the entries for the first
                // product.
                lstProducts.SelectedIndex = 0;
            }
        }

        protected Product SelectedProduct
        {
            get { return (Product)lstProducts.SelectedItem; }
        }

        protected List<StockInEntry> Stocks
        {
            get { return (List<StockInEntry>)(lstStocks.ItemsSource); }
            set
            {
                lstStocks.ItemsSource = null;

                lstStocks.ItemsSource = value;

                CollectionViewSource.GetDefaultView(lstStocks.ItemsSource).Refresh();
            }
        }

        #endregion

        #region Methods

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshProducts();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void RefreshProducts()
        {
            _products = _rep.GetProducts().ToList();

            // Copied before Products is assigned, because the setter selects the first item and
            // the resulting SelectionChanged overwrites _selectedProductId.
            var selectedProductId = _selectedProductId;

            Products = _products.ToList();

            // Reselects the last chosen product after a reload, overriding the first-item default.
            // A product no longer returned leaves the first item selected.
            if (selectedProductId > 0 && Products.Any(x => x.ProductId == selectedProductId))
            {
                //
                // Show primary product as selected.
                //
                lstProducts.SelectedItem = Products.First(x => x.ProductId == selectedProductId);
            }

        }

        private void RefreshItems()
        {
            Stocks = _rep.GetStockInEntriesByProduct(_selectedProductId, false).ToList();
        }
        #endregion

        #region Event Handlers

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // The sorted list replaces Stocks as a whole.
            Stocks = Common.OrderGridView<StockInEntry>(Stocks, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }


        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Resetting Products selects the first match and reloads its entries. Any
                // exception from filtering is ignored and the list stays as it was.
                Products = _products.Where(x => x.Description.Search(txtQ.Text)).ToList();
            }
            catch
            {
            }
        }


        private void lstProducts_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {

                // The index is -1 while the Products setter has ItemsSource cleared, so nothing is
                // loaded then.
                if (lstProducts.SelectedIndex >= 0)
                {
                    var product = SelectedProduct;

                    _selectedProductId = product.ProductId;

                    Stocks = _rep.GetStockInEntriesByProduct(_selectedProductId, false).ToList();

                    // The count is taken after Stocks is assigned, so a product with 3 entries
                    // shows "(3)".
                    Heading.Text = string.Format("STOCK-IN ENTIRES FOR {0} - ({1})", product.Description, Stocks.Count).ToUpper();

                }

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmUpdate_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no entry selected, the click does nothing.
                if (lstStocks.SelectedIndex < 0)
                    return;

                var p = (StockInEntry)lstStocks.SelectedItem;

                // Supply entries are refused here. The thrown message reaches the user
                // through the catch below, and no dialog is shown.
                if (p.TypeId == (int)StockTypes.Supply)
                {
                    throw new InvalidOperationException("You will need to update the purchase invoice to change this price!");
                }

                var dlg = new PriceDialog();

                // The dialog opens with the current cost to two decimals.
                dlg.txtPrice.Text = p.Cost.ToString("N2");

                dlg.ShowDialog();

                // Only an accepted dialog saves. The entries then reload for the current product
                // so the new cost shows.
                if (dlg.DialogResult.Value)
                {
                    _rep.UpdateStockCost(p.StockId, dlg.Price);

                    RefreshItems();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }


        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Reloads the products and keeps the current selection if the product is still
            // returned.
            RefreshProducts();
        }

        private void lmRefreshItems_Click(object sender, RoutedEventArgs e)
        {
            RefreshItems();
        }

        private void this_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Fixed offsets leave room for the other elements. Math.Max stops the heights going
            // negative, so an ActualHeight of 90 gives the product list 0 and the entries list 16.
            lstProducts.Height = Math.Max(0, this.ActualHeight - 105);
            lstStocks.Height = Math.Max(0, this.ActualHeight - 74);

        }


        #endregion




    }
}
