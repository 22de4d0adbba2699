/*
 * A modal dialog for picking a from/to date pair. Users without the CanSeeAllStores role get an
 * earlier limit on the start date. Callers preset and read txtFrom and txtTo directly. Submit only
 * sets a true DialogResult, so nothing here checks that the range is valid.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports
{
    /// <summary>
    /// Interaction logic for DateRangeFilter.xaml
    /// </summary>
    public partial class DateRangeFilter : ModernDialog
    {
        public DateRangeFilter(string title, DateTime? from = null, DateTime? to = null)
        {
            InitializeComponent();
            if (!App.CurrentUser.HasRole(Roles.CanSeeAllStores))
            {
                // A ReportLimit of zero or less means no restriction. Otherwise every day from 100
                // years before the cutoff through the cutoff is blacked out. For example, a limit
                // of 30 blocks any start date on or before the day 30 days before Shared.Now. Only
                // txtFrom is limited.
                if (App.Config.ReportLimit > 0)
                {
                    //block out entire period of the year preceding max report limit period
                    var min = Shared.Now.AddDays(-1 * App.Config.ReportLimit);
                    CalendarDateRange range = new CalendarDateRange(min.AddYears(-100), min);
                    txtFrom.BlackoutDates.Add(range);
                }
            }
            this.Title = title;
            txtFrom.SelectedDate = from;
            txtTo.SelectedDate = to;
            this.Buttons = new Button[] { new Button { Content = "Submit", IsDefault = true }, this.CancelButton };
            Buttons.First().Click += new RoutedEventHandler(Submit_Click);
        }
        public IEnumerable<ListItem> Types { get; set; }
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
