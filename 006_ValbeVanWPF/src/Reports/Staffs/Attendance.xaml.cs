/*
 * Shows a staff attendance report in a list view. Filter opens a StaffDateRangeFilter dialog,
 * keeps the chosen range and staff index, loads rows into Models and fills the header texts.
 * Header clicks re-sort Models, and Print sends the rows to Excel or to a printed report. Sorting
 * and printing read Models, which is null until a filter succeeds, so before that they end in the
 * alert.
 */
using FirstFloor.ModernUI.Windows.Controls;
using ValbeVan.Common;
using ValbeVan.Entities;
using ValbeVan.Repository;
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
    /// Interaction logic for Attendance.xaml
    /// </summary>
    public partial class StaffAttendance : UserControl
    {
        /// <summary>
        /// Index into the staff combo, not a staff Id; it reselects the previous choice when the
        /// dialog reopens.
        /// </summary>
        private int staff = 0;
        /// <summary>
        /// The format writes a literal 01 with the current month and year, so parsing it back gives
        /// midnight on the first of this month; to starts at the current moment.
        /// </summary>
        private DateTime from = Convert.ToDateTime(string.Format("{0:01/MMM/yyy}", DateTime.Now)), to = DateTime.Now;
        /// <summary>
        /// Sort state for header clicks: the last sorted binding path and its direction.
        /// </summary>
        private bool Descending; private string Path = string.Empty;

        public StaffAttendance() { InitializeComponent(); }
        /// <summary>
        /// The setter clears ItemsSource before assigning so the list rebinds even when given the
        /// same list; the getter casts back to a List, hence ToList when loading.
        /// </summary>
        protected List<AttendanceModel> Models { get { return (List<AttendanceModel>)lst.ItemsSource; } set { lst.ItemsSource = null; lst.ItemsSource = value; System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh(); } }
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) { lst.Height = Math.Max(0, this.ActualHeight - 108); }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var window = new StaffDateRangeFilter("Staff Attendance Filter");
                window.cmbStaff.ItemsSource = ValbeVan.Repository.Report.GetStaffs(false);
                window.txtFrom.SelectedDate = this.from;
                window.txtTo.SelectedDate = this.to;
                window.cmbStaff.SelectedIndex = this.staff;
                window.ShowDialog();
                if (window.DialogResult.Value)
                {
                    this.from = window.txtFrom.SelectedDate.Value;
                    this.to = window.txtTo.SelectedDate.Value;
                    staff = window.cmbStaff.SelectedIndex;
                    ListItem staffItem = (ListItem)window.cmbStaff.SelectedItem;
                    this.Cursor = Cursors.Wait;
                    this.Models = ValbeVan.Repository.Report.GetStaffAttendanceReport(from, to, staffItem.Id).ToList();
                    txHeader.Text = string.Concat("Attendance report for ", staffItem.Description).ToUpper();
                    txSummary.Text = string.Format("{0:dd-MMM-yyy} to {1:dd-MMM-yyy}", from, to);
                    // A positive staff Id collapses the staff column to zero width; any other Id
                    // shows it 170 wide.
                    colStaff.Width = staffItem.Id > 0 ? 0 : 170;
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
            this.Cursor = Cursors.Arrow;
        }
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader header = (GridViewColumnHeader)sender;
                string column = ((Binding)header.Column.DisplayMemberBinding).Path.Path;
                // The same column again flips the direction, and a new column starts ascending,
                // e.g. Date, Date, Name gives ascending, descending, ascending.
                if (Path.Equals(column, StringComparison.CurrentCultureIgnoreCase)) { Descending = !Descending; } else { Descending = false; } Path = column;
                this.Models = Descending ? this.Models.OrderByDescending(o => o.GetType().GetProperty(column).GetValue(o)).ToList() :
                    this.Models.OrderBy(o => o.GetType().GetProperty(column).GetValue(o)).ToList();
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds the numeric PrintMode; Excel exports the rows as they
                // are, and other modes map them to ReportData for a portrait A4 report.
                var mode = (ValbeVan.Common.Enums.PrintMode)Convert.ToInt16(((MenuItem)sender).Uid);
                if (mode == ValbeVan.Common.Enums.PrintMode.Excel) { Common.ExportToExcel(this.Models, $"{txHeader.Text} - {txSummary.Text}"); }
                else
                {
                    Common.Print("StaffAttendance", this.Models.Select(x => new ReportData() { Date = x.Date, FullName = x.Name, TimeIn = x.ActualResumeTime, TimeOut = x.ActualCloseTime, Duration = x.ActualDuration, Status = x.Status, Filter = string.Format("Between {0:dd-MMM-yyy} and {1:dd-MMM-yyy}", from.Date, to.Date) }),
                        mode, ValbeVan.Common.Enums.PrintOrientations.Portrait, ValbeVan.Common.Enums.PrintSize.A4);
                }
            }
            catch (Exception ex) { App.Alert(ex.Message); }
        }
    }
}
