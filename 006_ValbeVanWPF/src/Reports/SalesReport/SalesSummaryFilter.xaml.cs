using System;
using System.Linq;
using System.Windows.Controls;
using FirstFloor.ModernUI.Windows.Controls;

namespace ValbeVan.WPF.Reports.SalesReport
{
    /// <summary>
    /// Interaction logic for SalesSummaryFilter.xaml
    /// </summary>
    public partial class SalesSummaryFilter : ModernDialog
    {
        public SalesSummaryFilter()
        {
            InitializeComponent();
            // Users without ManageReportRangeLimit cannot choose a start date on or before ReportLimit days
            // ago, when that limit is positive. A limit of zero or less means no restriction. Only
            // the start date is limited.
            if (!App.CurrentUser.HasRole(ValbeVan.Common.Enums.Roles.ManageReportRangeLimit) && App.Config.ReportLimit > 0)
            {
                DateTime d = Shared.Now.AddDays(-1 * App.Config.ReportLimit);
                CalendarDateRange blackoutDates = new CalendarDateRange(d.AddYears(-100), d);
                txtFrom.SetBlackouts(blackoutDates);
            }

            // Submit is placed first because the next line attaches the handler through First().
            this.Buttons = new[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            this.Buttons.First().Click += new System.Windows.RoutedEventHandler(Submit_Click);
        }

        void Submit_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The dates are checked by their text. The dialog closes with true only when both
                // are filled.
                if (string.IsNullOrEmpty(txtFrom.Text))
                    throw new InvalidOperationException("Please enter a start date");
                else if (string.IsNullOrEmpty(txtTo.Text))
                {
                    throw new InvalidOperationException("Please enter an end date");
                }
                else
                {
                    base.DialogResult = true;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

    }
}
