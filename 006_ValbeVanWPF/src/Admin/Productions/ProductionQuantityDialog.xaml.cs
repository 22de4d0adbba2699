/*
 * Asks for a positive quantity of one product, prefilled and selected so it can be typed over. It
 * closes with success only when the value suits the product, and callers read Quantity after
 * ShowDialog returns true.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Entities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Admin.Productions
{
    public partial class ProductionQuantityDialog : ModernDialog
    {
        public ProductionQuantityDialog(Product product, double quantity)
        {
            InitializeComponent();
            // The default buttons are replaced by Submit, which Enter triggers, and Cancel.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _product = product;
            txProduct.Text = product.Description;
            txtQuantity.Quantity = quantity;
            txtQuantity.Focus();
            txtQuantity.SelectAll();
        }

        private readonly Product _product;

        public double Quantity => txtQuantity.Quantity;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Zero, negative or invalid input is refused, and the alert keeps the dialog open.
                if (!txtQuantity.IsValid || txtQuantity.Quantity <= 0)
                    throw new InvalidOperationException("Please enter a valid quantity");
                // 2.5 % 1 is 0.5, so 2.5 is refused for a product without fractions, while 3 gives
                // 0 and passes.
                if (!_product.AllowFractions && txtQuantity.Quantity % 1 != 0)
                    throw new InvalidOperationException("This product does not allow fractions");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
