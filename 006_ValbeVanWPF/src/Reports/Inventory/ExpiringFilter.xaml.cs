/*
 * Modal date-range dialog. It closes with a true result only when both its start and end date
 * fields hold text. If either field is empty, it shows an alert and stays open.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using System;
using System.Linq;
using System.Windows;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for ExpiringFilter.xaml
    /// </summary>
    public partial class ExpiringFilter : ModernDialog
    {
        public ExpiringFilter()
        {
            InitializeComponent();
            // Replaces the dialog's buttons with a default Submit button, so Enter triggers it,
            // followed by the dialog's own Cancel button.
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }


        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                {
                    throw new InvalidOperationException("Please enter a start date");
                }
                if (string.IsNullOrEmpty(txtTo.Text))
                {
                    throw new InvalidOperationException("Please enter an end date");
                }

                // A true result closes the dialog and reports success to whoever called
                // ShowDialog.
                DialogResult = true;
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
    }
}
