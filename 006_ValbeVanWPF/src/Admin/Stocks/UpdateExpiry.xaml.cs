/*
 * Lets a user edit the expiry date and batch of a product's stock-in entries in a WPF window.
 * Products come from the repository into lstProducts, sorted by description and filtered as the
 * user types. Selecting a product loads its stock entries into lstStocks. Update opens a prefilled
 * ExpiryDateDialog and saves its values, delete calls ClearStockExpiry, and both then reload the
 * entries. The unfiltered list in _products and the remembered _selectedProductId let filtering
 * and refreshing start from full data and restore the selection.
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

namespace ValbeVan.WPF.Admin.Stocks
{
    /// <summary>
    /// Interaction logic for UpdateExpiry.xaml
    /// </summary>
    public partial class UpdateExpiry
    {
        private readonly global::ValbeVan.Repository.Stocks _rep = new global::ValbeVan.Repository.Stocks();

        /// <summary>
        /// Unfiltered repository result; each filter pass starts from this list, so typing a
        /// shorter query widens the results again.
        /// </summary>
        private List<Product> _products { get; set; }
        private int _selectedProductId;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Sort column and direction are passed by ref so OrderGridView can keep them between
            // header clicks.
            Stocks = Common.OrderGridView(Stocks, ((GridViewColumnHeader)sender), ref _path, ref _descending);
        }

        protected List<Product> Products
        {
            get { return (List<Product>)lstProducts.ItemsSource; }
            set
            {
                lstProducts.ItemsSource = null;
                // The getter returns this sorted copy, not the list that was assigned.
                lstProducts.ItemsSource = value.OrderBy(x => x.Description).ToList();
                CollectionViewSource.GetDefaultView(lstProducts.ItemsSource).Refresh();
                // Selecting index 0 raises SelectionChanged, which loads stocks for the first
                // product; that handler ignores a negative index.
                lstProducts.SelectedIndex = 0;
            }
        }

        protected Product SelectedProduct
        {
            get { return (Product)lstProducts.SelectedItem; }
        }

        protected List<StockInEntry> Stocks
        {
            get { return (List<StockInEntry>)lstStocks.ItemsSource; }
            set
            {
                lstStocks.ItemsSource = null;
                lstStocks.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lstStocks.ItemsSource).Refresh();
            }
        }

        public UpdateExpiry()
        {
            InitializeComponent();
        }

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
            // Copied before assigning Products, because that assignment selects the first product
            // and the SelectionChanged handler overwrites _selectedProductId with its id.
            var selectedProductId = _selectedProductId;
            Products = _products.ToList();
            // If the earlier product is still listed, reselecting it raises SelectionChanged again
            // and reloads its stocks.
            if (selectedProductId > 0 && Products.Any(x => x.ProductId == selectedProductId))
            {
                lstProducts.SelectedItem = Products.First(x => x.ProductId == selectedProductId);
            }
        }

        private void RefreshItems()
        {
            Stocks = GetStockEntries();
        }

        private List<StockInEntry> GetStockEntries()
        {
            return _rep.GetStockInEntriesByProduct(SelectedProduct.ProductId, true).ToList();
        }
        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on Description; empty text keeps every product,
                // and the first match becomes selected.
                Products = _products.Where(x => x.Description.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch
            {

            }
        }

        private string _path = string.Empty;

        private bool _descending;
        private void lstProducts_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (lstProducts.SelectedIndex >= 0)
                {
                    var product = SelectedProduct;
                    _selectedProductId = product.ProductId;
                    Stocks = GetStockEntries();
                    // For a product "abc" with 3 entries the heading reads "AVAILABLE STOCKS FOR
                    // ABC - (3)".
                    Heading.Text = string.Format("AVAILABLE STOCKS FOR {0} - ({1})", product.Description, Stocks.Count)
                        .ToUpper();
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
                // With no stock entry selected there is nothing to edit.
                if (lstStocks.SelectedIndex < 0)
                {
                    return;
                }
                StockInEntry entry = (StockInEntry)lstStocks.SelectedItem;
                var dlg = new ExpiryDateDialog();
                dlg.txtExpiryDate.SelectedDate = entry.ExpiryDate;
                dlg.txtBatchNo.Text = entry.Batch;
                dlg.ShowDialog();
                // DialogResult is nullable; only true saves, so cancelling or closing leaves the
                // entry unchanged.
                if (dlg.DialogResult != null && dlg.DialogResult.Value)
                {
                    // Saves the dialog's ExpiryDate and BatchNo properties, keyed by the entry's
                    // StockId.
                    _rep.UpdateStockExpiry(entry.StockId, dlg.ExpiryDate, dlg.BatchNo);
                    RefreshItems();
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
                if (lstStocks.SelectedIndex < 0)
                {
                    return;
                }
                StockInEntry entry = (StockInEntry)lstStocks.SelectedItem;
                // Acts on the selected entry's StockId and then reloads the list so the change
                // shows.
                _rep.ClearStockExpiry(entry.StockId);
                RefreshItems();

            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            // The product list is reloaded and the previous selection is restored through
            // _selectedProductId.
            RefreshProducts();
        }

        private void lmRefreshItems_Click(object sender, RoutedEventArgs e)
        {
            // GetStockEntries reads SelectedProduct.ProductId, so it needs a selected product.
            if (SelectedProduct == null)
            {
                return;
            }
            RefreshItems();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Heights follow the window minus fixed offsets; a 600-pixel window gives 495 for
            // products and 526 for stocks.
            lstProducts.Height = (ActualHeight - 105);
            lstStocks.Height = (ActualHeight - 74);
        }
    }
}
