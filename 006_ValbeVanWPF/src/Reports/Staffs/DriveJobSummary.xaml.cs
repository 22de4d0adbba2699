/*
 * A user control that lists per-staff drive job totals for a date range. Filter asks for dates in
 * a dialog and reloads the list from the report repository. Column header clicks re-sort the
 * loaded rows, and Print exports or prints them. The from/to range is shared by Filter and Print,
 * and the sort state persists between header clicks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Reports.Staffs
{
    public partial class DriveJobSummary : UserControl
    {
        /// <summary>
        /// Sort direction, kept with _path across header clicks and passed by ref so OrderGridView
        /// can update both.
        /// </summary>
        private bool _descending;

        /// <summary>
        /// Does nothing until Filter has loaded rows.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e) { if (Models == null) return; Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending); }
               
        /// <summary>
        /// from starts at the first day of the current month, e.g. "01/Jun/2024" parsed back to a
        /// date.
        /// </summary>
        private DateTime from = Convert.ToDateTime($"{DateTime.Now:01/MMM/yyy}"), to = DateTime.Now;

        public DriveJobSummary() => InitializeComponent();

        /// <summary>
        /// Nulling ItemsSource first makes the list rebind even when the same list instance is
        /// assigned again.
        /// </summary>
        protected List<DriveJobSummaryItem> Models { get { return (List<DriveJobSummaryItem>)lst.ItemsSource; } set { lst.ItemsSource = null; lst.ItemsSource = value; System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh(); } }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new DateRangeFilter("Drive Job Summary Filter", null, null);
                dialog.txtFrom.SelectedDate = from; dialog.txtTo.SelectedDate = to;
                // Only an accepted dialog updates the range and reloads; cancelling keeps the
                // previous dates.
                dialog.ShowDialog(); if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value; to = dialog.txtTo.SelectedDate.Value;
                    Cursor = Cursors.Wait;
                    Models = ValbeVan.Repository.Report.GetDriveJobSummaryReport(from, to).ToList();
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
            // Sits outside the try so the wait cursor is cleared even after an error.
            Cursor = Cursors.Arrow;
        }
        string _path = string.Empty;

        private void Print(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds the numeric PrintMode; Excel export gets the raw rows,
                // other modes get ReportData rows each carrying the range text.
                short mode = Convert.ToInt16(((MenuItem)sender).Uid);
                var filter = $"{from:dd MMM yyy} to {to:dd MMM yyy}";
                if (mode == (int)PrintMode.ExportToExcel) WPF.Common.ExportToExcel(Models, filter, null);
                else WPF.Common.Print("DriveJobSummary", Models.Select(x => new ReportData
                {
                    FullName = x.FullName,
                    Distance = x.TotalDistance,
                    EstimatedTime = x.TotalEstimatedTime,
                    ActualTime = x.TotalActualTime,
                    Odometer = x.TotalOdometer,
                    Filter = filter
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.A4);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        /// <summary>
        /// The list fills the control's height minus 105, never below 0.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) => lst.Height = Math.Max(0, ActualHeight - 105);
    }
}
