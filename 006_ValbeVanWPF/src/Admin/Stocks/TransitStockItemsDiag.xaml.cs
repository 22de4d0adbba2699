/*
 * Lists the invoice item picks for one product, which is fixed when the dialog is created, and
 * offers search, column sorting and refresh. _items holds the full result of the last load, and
 * Models is the list bound to the grid. The search handler rebuilds Models from _items on every
 * text change. Loading happens when the dialog's Loaded event fires.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Data;

namespace ValbeVan.WPF.Admin.Stocks {
    /// <summary>
    /// Interaction logic for TransitStockItemsDiag.xaml
    /// </summary>
    public partial class TransitStockItemsDiag : ModernDialog {
        private readonly Repository.Stocks _rep;
        /// <summary>
        /// Every refresh queries the repository for this product only.
        /// </summary>
        private readonly int _productId;

        public TransitStockItemsDiag(Repository.Stocks rep, int productId, string productDescription) {
            InitializeComponent();
            Title = "Transit Items for " + productDescription;
            _rep = rep;
            _productId = productId;
        }

        #region Members

        bool _descending;
        string _path = string.Empty;
        /// <summary>
        /// Unfiltered result of the last refresh; search and clear rebuild the shown list from it.
        /// </summary>
        protected List<InvoiceItemPickView> _items;

        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e) {
            // Sorts the shown, possibly filtered, list; the sort state persists through the two
            // fields above.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        protected List<InvoiceItemPickView> Models {
            get {
                return (List<InvoiceItemPickView>)lst.ItemsSource;
            }
            set {
                // Clearing first forces a rebind even when the same instance is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }
        #endregion

        private void This_Loaded(object sender, RoutedEventArgs e) {
            RefreshList();
        }

        private void RefreshList() {
            try {
                // A failed load leaves _items unchanged and shows the error in an alert.
                _items = _rep.GetInvoiceItemPicks(_productId);
                Models = _items;

                lst.Focus();
            }
            catch(Exception ex) {
                App.Alert(ex.Message);
            }
        }

        private void txtQ_OnTextChanged(object sender, string e) {
            // Each change filters the full list again, so widening the query brings back items a
            // narrower query had removed.
            Models = _items.Where(x => x.Tags.Search(txtQ.Text)).ToList();
        }

        private void btnClearSearch_Click(object sender, RoutedEventArgs e) {
            txtQ.Text = string.Empty;
            Models = _items;
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e) {
            txtQ.Text = string.Empty;
            // Reloads from the repository rather than just resetting the filter.
            RefreshList();
        }
    }
}
