/*
 * Dialog that asks for a start date and an end date, and closes with a true result only when both
 * date fields contain text.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Inventory
{
    public partial class MovementSummaryFilter : FirstFloor.ModernUI.Windows.Controls.ModernDialog
    {
        public MovementSummaryFilter()
        {
            InitializeComponent();

            // Submit is first in the array, so the next line hooks it through Buttons.First().
            // IsDefault lets Enter trigger it.
            Buttons = new Button[]
              {
                new Button {Content = "Submit",IsDefault = true}, CancelButton
              };

            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failed check throws into the catch, so the alert shows and the dialog stays
                // open.
                if (string.IsNullOrEmpty(txtFrom.Text)) throw new InvalidOperationException("Please enter a start date");
                if (string.IsNullOrEmpty(txtTo.Text)) throw new InvalidOperationException("Please enter an end date");
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
