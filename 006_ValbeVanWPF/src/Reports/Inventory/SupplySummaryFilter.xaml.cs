/*
 * Modal filter dialog whose Submit button closes it with a true result only when both date boxes
 * contain text. If either box is empty, it shows an alert and stays open, and the caller then
 * reads the chosen dates and combo selections.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class SupplySummaryFilter
    {
        public SupplySummaryFilter()
        {
            InitializeComponent();
            
            // Replaces the buttons with a default Submit, which responds to Enter, followed by the
            // built-in cancel button; the handler below depends on Submit coming first.
            Buttons = new[] { new System.Windows.Controls.Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text))
                {
                    // Errors are thrown only so the catch shows the message; DialogResult is not
                    // set, so the dialog stays open.
                    throw new InvalidOperationException("Please enter a start date");
                }
                else if (string.IsNullOrEmpty(txtTo.Text))
                {
                    throw new InvalidOperationException("Please enter an end date");
                }
                else
                {
                    // Setting DialogResult closes the modal dialog, so the caller's
                    // DialogResult.Value is true.
                    this.DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
