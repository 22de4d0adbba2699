/*
 * Collects a date range, a store and a product for a tracker report. The caller passes in earlier
 * choices so the dialog reopens in that state, then reads the public properties after DialogResult
 * is true. Typing filters the full product list by Key, and Submit validates before closing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class TrackerFilter : ModernDialog
    {
        private readonly IEnumerable<ListItem> _products;

        /// <summary>
        /// When searchedText is given, the filter runs before the selection is restored, so
        /// productIndex refers to the filtered list. SelectedItem is set after SelectedIndex and
        /// overrides it when that item is present.
        /// </summary>
        public TrackerFilter(string title, DateTime from, DateTime to, List<ListItem> products, List<ListItem> stores, string searchedText, int productIndex, ListItem product, int storeIndex)
        {
            InitializeComponent();
            Title = title;
            _products = products;
            txtFrom.SelectedDate = from;
            txtTo.SelectedDate = to;
            cmbStores.ItemsSource = stores;
            cmbStores.SelectedIndex = storeIndex;

            if (!string.IsNullOrEmpty(searchedText))
            {
                txtQ.Text = searchedText;
                Search(this, null);
            }
            else
            {
                Products = products;
            }

            lst.SelectedIndex = productIndex;
            lst.SelectedItem = product;
            lst.ScrollIntoView(lst.SelectedItem);

            // The default buttons are replaced by a Submit button (IsDefault, so Enter triggers
            // it) and the cancel button.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        public DateTime? StatDate => txtFrom.SelectedDate;

        public DateTime? EndDate => txtTo.SelectedDate;

        /// <summary>
        /// Reading StoreId needs a selected store, because the id is read from the selected
        /// ListItem.
        /// </summary>
        public int StoreId => ((ListItem)cmbStores.SelectedItem).Id;

        public ListItem Product => (ListItem)lst.SelectedItem;

        public ListItem Store => (ListItem)cmbStores.SelectedItem;

        public string SearchText => txtQ.Text;

        protected List<ListItem> Products
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        /// <summary>
        /// The match is a case-insensitive substring test on Key, and empty text matches every
        /// product. Any exception is swallowed, leaving the list as it was.
        /// </summary>
        private void Search(object sender, KeyEventArgs e)
        {
            try
            {
                Products = _products.Where(x => x.Key.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// The checks run in order and only the first failure is shown; the store is not checked.
        /// Setting DialogResult to true closes the dialog.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw new InvalidOperationException("Please enter a start date");

                if (string.IsNullOrEmpty(txtTo.Text))
                    throw new InvalidOperationException("Please enter an end date");
                if (lst.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a product from the list");

                DialogResult = true;
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }

        }
    }
}
