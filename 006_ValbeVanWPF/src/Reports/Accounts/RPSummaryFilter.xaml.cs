/*
 * Dialog that collects a report's start and end dates, and closes with a true result only once
 * both date boxes hold text.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.Accounts
{
    /// <summary>
    /// Interaction logic for RPSummaryFilter.xaml
    /// </summary>
    public partial class RPSummaryFilter : ModernDialog
    {
        public RPSummaryFilter()
        {
            InitializeComponent();
            // For non-administrators with a positive ReportLimit, start dates up to ReportLimit
            // days back are blacked out. With 30, any date on or before 30 days ago, reaching back
            // a century, cannot be picked. The end date is not restricted.
            if (!App.CurrentUser.HasRole(Roles.Administrator) && App.Config.ReportLimit > 0)
            {
                DateTime flimit = Shared.Now.AddDays(-1 * App.Config.ReportLimit);
                CalendarDateRange range = new CalendarDateRange(flimit.AddYears(-100), flimit);
                txtFrom.BlackoutDates.Add(range);
            }
            // Submit is the default button and runs the checks below; the built-in Cancel button
            // stays alongside it.
            Buttons = new[] { new Button() { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += Submit_Click;
        }

        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(txtFrom.Text)) throw new InvalidOperationException("Please enter a start date");
                if (string.IsNullOrEmpty(txtTo.Text)) throw new InvalidOperationException("Please enter an end date");
                // Setting DialogResult closes the dialog. When a check fails, the alert shows and
                // the dialog stays open.
                DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
