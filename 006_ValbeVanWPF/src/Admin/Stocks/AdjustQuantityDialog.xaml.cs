/*
 * Collects a stock adjustment for one product: a quantity, a cost price and an adjustment type,
 * with the existing stock shown for reference. Submit only validates the inputs and closes. The
 * caller sets CostPrice and ExistingStock and reads Quantity, CostPrice and Category after a true
 * result.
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
    public partial class AdjustQuantityDialog : ModernDialog
    {
        public AdjustQuantityDialog(Product product, List<StockAdjustmentType> types)
        {
            InitializeComponent();
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            _product = product;
            cmbCategory.ItemsSource = types;
            // Preselects the first adjustment type so the user usually needs no choice.
            cmbCategory.SelectedIndex = 0;
        }

        private readonly Product _product;

        public decimal CostPrice
        {
            // Convert.ToDecimal throws on text that is not a number; Submit checks the text with
            // TryParse first, so a read after a true result gets a value.
            get { return Convert.ToDecimal(txtCost.Text); }
            set { txtCost.Text = value.ToString("N2"); }
        }

        public double ExistingStock
        {
            // Write-only; shows the value with two decimals, e.g. 12.5 as "Existing stock: 12.50".
            set { txExisting.Text = string.Format("Existing stock: {0:N2}", value); }
        }

        public double Quantity => txtQuantity.Quantity;

        public StockAdjustmentType Category => (StockAdjustmentType)cmbCategory.SelectedItem;

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                decimal cost;
                // Zero passes this check, so a zero adjustment can be submitted.
                if (!txtQuantity.IsValid || txtQuantity.Quantity < 0)
                    throw new InvalidOperationException("Please enter a valid quantity");
                if (!decimal.TryParse(txtCost.Text, out cost) || cost < 0)
                    throw new InvalidOperationException("Please enter a valid cost price");
                // "% 1" gives the fractional part: 2.5 % 1 is 0.5, so 2.5 is refused for a product
                // without fractions, while 3 passes.
                if (!_product.AllowFractions && txtQuantity.Quantity % 1 != 0)
                    throw new InvalidOperationException("This product does not allow fractions");
                if (cmbCategory.SelectedIndex < 0)
                    throw new InvalidOperationException("Please select the adjustment type");
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
