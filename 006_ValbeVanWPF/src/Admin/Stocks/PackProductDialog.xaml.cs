/*
 * Asks for a store and a quantity to pack or unpack a product; the title follows the pack flag.
 * The dialog only validates the inputs. The caller reads Store and Quantity after a true result.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Stocks
{
    public partial class PackProductDialog : ModernDialog
    {
        public PackProductDialog(Product product, List<Store> stores, double quantity, bool pack, Repository.Stocks rep)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            Title = pack ? "Pack Product" : "Unpack Product";
            txProduct.Text = product.Description;
            cmbStores.ItemsSource = stores;
            // Preselects the first store in the list passed in.
            cmbStores.SelectedIndex = 0;
            // Starts from the quantity the caller passes in, which the user can change.
            txtQuantity.Quantity = quantity;
        }

        public double Quantity => txtQuantity.Quantity;

        public Store Store => (Store)cmbStores.SelectedItem;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (cmbStores.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select a store");
                // The quantity must be above zero here, whereas the adjustment and count dialogs
                // accept zero.
                if (!txtQuantity.IsValid || txtQuantity.Quantity <= 0)
                    throw new InvalidOperationException("Please enter a valid quantity");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
