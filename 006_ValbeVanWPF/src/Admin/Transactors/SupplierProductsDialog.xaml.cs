/*
 * Shows the products linked to one supplier, filters them as the user types, and adds or removes
 * supplier–product links through its own Stocks repository. OProducts keeps the full list from the
 * last load, and the Models setter rebinds the list box to the subset that should be shown.
 * RefreshList reloads from the repository and clears the filter. It runs on load, on refresh and
 * after each add or remove, so the list matches the stored links.
 */
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Admin.Transactors
{
    using Stocks = ValbeVan.Repository.Stocks;
    public partial class SupplierProductsDialog : ModernDialog
    {
        public int _supplierId { get; set; }

        private readonly Stocks _rep = new Stocks();

        public List<Product> OProducts { get; set; }

        /// <summary>
        /// Write-only. Clearing ItemsSource first drops the old binding before the new list is
        /// attached, and the default view is then refreshed.
        /// </summary>
        public List<Product> Models
        {
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        public SupplierProductsDialog(int supplierId)
        {
            InitializeComponent();

            _supplierId = supplierId;
        }

        private void this_loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshList();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void RefreshList()
        {
            OProducts = _rep.GetSupplierProducts(_supplierId).Select(x => x.Product).ToList();
            // The list box gets its own copy, separate from OProducts, which later filters read
            // from.
            Models = OProducts.ToList();
            txtQ.Text = "";
            lst.Focus();
        }
        private void txtQ_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // Case-insensitive substring match on code, description, generic name, category,
                // department or manufacturer. For example, "ab" keeps a product coded "AB-12". An
                // empty query matches every product.
                Models = OProducts.Where(x => x.Code.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.Description.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.GenericName.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.Category.Description.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.Category.Department.Description.ToLower().Contains(txtQ.Text.ToLower()) ||
                    x.Manufacturer.Name.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmNew_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only products not yet linked to this supplier are offered, sorted by
                // description.
                var diag = new AddItemsDialog(_rep.GetNoneSupplierProducts(_supplierId).OrderBy(x => x.Description));
                diag.ShowDialog();
                if (diag.DialogResult.Value)
                {
                    // One link is saved for each picked product, and the list is then reloaded to
                    // show them.
                    _rep.Save(diag.SelectedItems.Select(x => new SupplierProduct { ProductId = x.Id, SupplierId = _supplierId }));
                    RefreshList();
                }
            }
            catch (Exception ex)
            { 
                App.Alert("Items could not be added, because "+ex.Message);
                App.Alert(ex.Message);
            }
        }

        private void lmRefresh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RefreshList();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void lmRemove_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens unless at least one row is selected and the confirmation
                // answer's text reads "yes".
                if (lst.SelectedIndex >= 0)
                {
                    var selectedProducts = lst.SelectedItems.Cast<Product>();
                    if (App.Alert("Are you sure you want to remove the selected product(s) from the current store", MessageBoxButton.YesNo).ToString().ToLower() == "yes")
                    {
                        _rep.Delete(selectedProducts.Select(x => new SupplierProduct { ProductId = x.ProductId, SupplierId = _supplierId }));
                        RefreshList();
                    }
                }
            }
            catch (Exception ex) { App.Alert("Item could not be disabled, " + ex.Message); }
        }
    }
}
