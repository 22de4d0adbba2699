/*
 * Collects a price from one text box; Submit closes the dialog with a true result only after
 * App.IsNumeric accepts the text, and callers then read the value through Price.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Dialogs
{
    public partial class PriceDialog : ModernDialog
    {

        public PriceDialog()
        {
            InitializeComponent();

            Buttons = new[]
            {
                new Button
                {
                    Content = "Submit",
                    IsDefault = true
                },
                CancelButton
            };

            Buttons.First().Click += Submit_Click;

        }

        public decimal Price
        {
            get { return Convert.ToDecimal(txtPrice.Text); }
            // Formats with two decimals in the current culture, so 1234.5 shows as "1,234.50"
            // under en-US.
            set { txtPrice.Text = value.ToString("N2"); }
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!App.IsNumeric(txtPrice.Text))
                {
                    throw new InvalidOperationException("Please enter a valid price");
                }
                DialogResult = true;
            }
            catch (Exception ex)
            {
                // DialogResult stays unset here, so the dialog remains open after the alert.
                App.Alert(ex.Message);
            }
        }
    }
}
