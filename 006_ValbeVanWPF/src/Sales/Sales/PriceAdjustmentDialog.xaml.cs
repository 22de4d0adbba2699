/*
 * Shows a modal dialog that asks for a new unit price and displays the line's quantity and cost
 * beside it. The caller builds it, shows it, and reads Price only after a true DialogResult. The
 * text is parsed and checked only when Submit is clicked, and a failed check leaves the dialog
 * open with an alert.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Sales.Sales
{
    public partial class PriceAdjustmentDialog : ModernDialog
    {
        public PriceAdjustmentDialog(decimal price, double quantity, decimal cost)
        {
            InitializeComponent();
            // Submit must stay first in the array because the next line wires the handler through
            // Buttons.First(). IsDefault lets Enter trigger it.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
            // N2 formats with two decimals and group separators in the current culture, so
            // quantity 1234.5 shows as 1,234.50 under en-US.
            txInfo.Text = string.Format("Quantity: {0:N2}   Cost: {1:N2}", quantity, cost);
            // The price is shown rounded to two places, so submitting without editing returns the
            // rounded value: 9.999 comes back as 10.00.
            txtPrice.Text = price.ToString("N2");
            txtPrice.Focus();
            txtPrice.SelectAll();
        }

        public decimal Price { get; private set; }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                decimal price;
                // Zero is accepted; negatives and text that decimal.TryParse cannot read in the
                // current culture are refused.
                if (!decimal.TryParse(txtPrice.Text, out price) || price < 0)
                    throw new InvalidOperationException("Please enter a valid price");
                Price = price;
                // Price is set before DialogResult, because setting DialogResult closes the dialog
                // and ShowDialog returns true to the caller.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // Validation failures arrive here as exceptions. DialogResult is never set, so the
                // dialog stays open for another try.
                App.Alert(ex.Message);
            }
        }
    }
}
