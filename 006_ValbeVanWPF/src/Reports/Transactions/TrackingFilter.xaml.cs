/*
 * A dialog that asks for a date range and adds Submit ahead of the built-in Cancel button. Submit
 * sets DialogResult to true only when both date fields have text; otherwise it shows an alert and
 * the dialog stays open. Unlike DetailsFilter, it sets no role-based limit on the dates.
 */
using System;
using System.Linq;
using FirstFloor.ModernUI.Windows.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Transactions
{
    /// <summary>
    /// Interaction logic for TrackingFilter.xaml
    /// </summary>
    public partial class TrackingFilter : ModernDialog
    {
        public TrackingFilter()
        {
            InitializeComponent();

            //Add Buttons
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            // Submit is the first element of Buttons, so First returns it.
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text)) throw new InvalidOperationException("Please enter a start date");
                if (string.IsNullOrEmpty(txtTo.Text)) throw new InvalidOperationException("Please enter an end date");

                DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
