/*
 * Collects the date range, type, customer, point of sale, payment, staff and search text for the
 * transaction details report. The caller fills the lists and reads the controls after ShowDialog.
 * Users without the Reports role cannot pick start dates older than the configured limit. Submit
 * closes the dialog only when both dates are filled.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Dialogs;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace ValbeVan.WPF.Reports.Transactions
{
    /// <summary>
    /// Interaction logic for DetailsFilter.xaml
    /// </summary>
    public partial class DetailsFilter : ModernDialog
    {
        public DetailsFilter()
        {
            InitializeComponent();

            //Limit reporting if regualar staff
            if (!App.CurrentUser.HasRole(Roles.Reports) && App.Config.ReportLimit > 0)
            {
                // With ReportLimit 30, from is 30 days before Shared.Now. Every start date from a
                // century before that up to and including that day is blacked out.
                DateTime from = Shared.Now.AddDays(-1 * App.Config.ReportLimit);
                CalendarDateRange range = new CalendarDateRange(from.AddYears(-100), from);
                txtFrom.txtDate.BlackoutDates.Add(range);
            }

            //Add Buttons
            Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, CancelButton };
            // Submit is the first element of Buttons, so First returns it; CancelButton is the
            // dialog's own.
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text)) throw new InvalidOperationException("Please enter a start date");
                if (string.IsNullOrEmpty(txtTo.Text)) throw new InvalidOperationException("Please enter an end date");

                // Setting DialogResult to true closes the dialog. A thrown message shows an alert
                // and keeps it open.
                DialogResult = true;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void btnGenerateRef_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PaymentRefDialog dg = new PaymentRefDialog();
                dg.ShowDialog();

                // Only an accepted PaymentRefDialog replaces the search text with its PaymentRef.
                if (dg.DialogResult == true)
                    txtQ.Text = dg.PaymentRef;
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
