/*
 * Moves the given products to one chosen brand in a single repository call, after showing how many
 * products are affected. The dialog closes with success only after the move returns.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Data;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Products
{
    public partial class ChangeBrandDialog : ModernDialog
    {
        public ChangeBrandDialog(Repository.Products rep, List<ProductView> products)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _rep = rep;
            _products = products;
            // N0 adds group separators, so 1200 products read '1,200 product(s) selected' under an
            // English culture.
            txInfo.Text = string.Format("{0:N0} product(s) selected", products.Count);
            cmbBrands.ItemsSource = rep.GetBrandsAsListItems();
        }

        private readonly Repository.Products _rep;
        private readonly List<ProductView> _products;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbBrands.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a brand");
                // Every product id goes in one MoveToBrand call with the current username. A
                // failure is shown as an alert and the dialog stays open.
                _rep.MoveToBrand(((ListItem)cmbBrands.SelectedItem).Id, App.CurrentUser.Username, _products.Select(x => x.ProductId).ToArray());
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
