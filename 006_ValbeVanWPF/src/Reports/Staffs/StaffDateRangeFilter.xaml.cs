/*
 * Dialog that collects a date range and a staff choice for the staff reports; the caller fills its
 * controls before showing it and reads them afterwards.
 */
using FirstFloor.ModernUI.Windows.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
namespace ValbeVan.WPF.Reports.Staffs
{
    /// <summary>
    /// Interaction logic for StaffDateRangeFilter.xaml
    /// </summary>
    public partial class StaffDateRangeFilter : ModernDialog
    {
        public StaffDateRangeFilter(string title)
        {
            InitializeComponent();
            this.Title = title;
            // Replaces the default buttons so Submit comes first and is the default, letting Enter
            // trigger the checks below.
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text)) { throw new InvalidOperationException("Please enter a start date"); }
                if (string.IsNullOrEmpty(txtTo.Text)) { throw new InvalidOperationException("Please enter an end date"); }
                // Setting DialogResult closes the dialog; a missing date instead shows an alert
                // and leaves it open.
                this.DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
