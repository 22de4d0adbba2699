/*
 * Shows staff log entries in a list view over a chosen date range and staff member. Filter opens
 * StaffDateRangeFilter with the stored range and staff index, stores the answers and reloads
 * Models. Header clicks re-sort Models by the clicked column's bound property, and Print maps the
 * rows to ReportData. Sorting and printing act on Models, which is null until a filter succeeds,
 * so before that they end in the alert.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Entities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace ValbeVan.WPF.Reports.Staffs
{
    /// <summary>
    /// Interaction logic for StaffLogs.xaml
    /// </summary>
    public partial class StaffLogs : UserControl
    {
        /// <summary>
        /// Index of the chosen entry in the staff combo, kept so the dialog reopens on it.
        /// </summary>
        private int staff = 0;
        /// <summary>
        /// The default start is the first day of the current year, so the range runs from then to
        /// now.
        /// </summary>
        private DateTime from = new DateTime(DateTime.Now.Year, 1, 1), to = DateTime.Now;
        private bool Descending; private string Path = string.Empty;

        public StaffLogs() { InitializeComponent(); }
        /// <summary>
        /// Clearing ItemsSource first forces a rebind even for the same list; the getter casts
        /// back, so the assigned value must be a List.
        /// </summary>
        protected List<StaffLogView> Models { get { return (List<StaffLogView>)lst.ItemsSource; } set { lst.ItemsSource = null; lst.ItemsSource = value; System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh(); } }
        /// <summary>
        /// Keeps the list 108 units shorter than the control, never below zero.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) { lst.Height = Math.Max(0, this.ActualHeight - 108); }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = new StaffDateRangeFilter("Staff Logs Filter");
                window.cmbStaff.ItemsSource = ValbeVan.Repository.Report.GetStaffs(false);
                window.txtFrom.SelectedDate = this.from;
                window.txtTo.SelectedDate = this.to;
                window.cmbStaff.SelectedIndex = this.staff;
                window.ShowDialog();
                // Nothing is stored or reloaded unless the dialog was submitted.
                if (window.DialogResult.Value)
                {
                    this.from = window.txtFrom.SelectedDate.Value;
                    this.to = window.txtTo.SelectedDate.Value;
                    staff = window.cmbStaff.SelectedIndex;
                    ListItem staffItem = (ListItem)window.cmbStaff.SelectedItem;
                    // Header texts are set before the load, so a failing GetStaffLogs call leaves
                    // the new header above the old rows.
                    txHeader.Text = string.Concat("Staff Log report for ", staffItem.Description).ToUpper();
                    txSummary.Text = string.Format("{0:dd-MMM-yyy} to {1:dd-MMM-yyy}", from, to);
                    this.Cursor = Cursors.Wait;
                    this.Models = ValbeVan.Repository.Report.GetStaffLogs(from, to, staffItem.Id);
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
            // Runs after success and after the catch alike, so the wait cursor is reset on both
            // paths.
            this.Cursor = Cursors.Arrow;
        }
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader header = (GridViewColumnHeader)sender;
                string column = ((Binding)header.Column.DisplayMemberBinding).Path.Path;
                // The same column toggles the direction and a new one starts ascending; this path
                // compare ignores case, but GetProperty below does not.
                if (Path.Equals(column, StringComparison.CurrentCultureIgnoreCase)) { Descending = !Descending; } else { Descending = false; } Path = column;
                // Values are read by reflection and compared through their own ordering, so a
                // missing property or a header without a Binding lands in the catch.
                this.Models = Descending ? this.Models.OrderByDescending(o => o.GetType().GetProperty(column).GetValue(o)).ToList() :
                    this.Models.OrderBy(o => o.GetType().GetProperty(column).GetValue(o)).ToList();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each row becomes a ReportData with the log's fields and the date-range filter text.
                Common.Print("StaffLogs", this.Models.Select(x => new ReportData() { Date = x.Date, FullName = x.StaffName, Category = x.Category, Description = x.Description, Filter = string.Format("Between {0:dd-MMM-yyy} and {1:dd-MMM-yyy}", from.Date, to.Date) }),
                    (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), ValbeVan.Common.Enums.PrintOrientations.Portrait, ValbeVan.Common.Enums.PrintSize.A4);
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
