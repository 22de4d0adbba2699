/*
 * Shows the drive-job report for one staff member or for everyone over a date range, with
 * filtering, column sorting, printing and Excel export. Filter opens a StaffDateRangeFilter dialog
 * seeded with the last chosen dates and staff index, then loads rows from Report into Models.
 * Print and the header-click sort both read that same Models list, so neither has data until a
 * filter has been applied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF;

namespace ValbeVan.WPF.Reports.Staffs
{
    public partial class DriveJobs : UserControl
    {
        /// <summary>
        /// Formats today with a literal day of 01 and parses it back under the current culture, so
        /// the default start is the first of the current month.
        /// </summary>
        DateTime from = Convert.ToDateTime(string.Format("{0:01/MMM/yyy}", DateTime.Now));
        DateTime to = DateTime.Now;
        /// <summary>
        /// Index into the staff combo, not a staff id; it is restored as SelectedIndex the next
        /// time the filter opens.
        /// </summary>
        int staff;
        string _path = string.Empty;
        bool _descending;

        public DriveJobs()
        {
            InitializeComponent();

        }
        protected List<DriveJobView> Models
        {
            get
            {
                return (List<DriveJobView>) lst.ItemsSource;
            }
            set
            {
                // Clearing the source first makes the ListView rebind even when the same list
                // instance is assigned again.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                StaffDateRangeFilter f = new StaffDateRangeFilter("Drive Jobs Filter");
                f.cmbStaff.ItemsSource = Report.GetStaffs();
                f.txtFrom.SelectedDate = from;
                f.txtTo.SelectedDate = to;
                f.cmbStaff.SelectedIndex = staff;
                f.ShowDialog();
                if (f.DialogResult.Value)
                {
                    from = f.txtFrom.SelectedDate.Value;
                    to = f.txtTo.SelectedDate.Value;
                    staff = f.cmbStaff.SelectedIndex;
                    ListItem item = (ListItem)f.cmbStaff.SelectedItem;
                    Cursor = Cursors.Wait;
                    this.Models = Report.GetDriveJobsReport(from, to, item.Id).ToList();
                    txHeader.Text = string.Concat("Drive Job report for ", item.Description).ToUpper();
                    txSummary.Text = string.Format("{0:dd-MMM-yyy} to {1:dd-MMM-yyy}", from, to);
                    // Choosing a single staff member (Id above 0) hides the staff column by giving
                    // it zero width; otherwise the column is shown 170 wide.
                    colStaff.Width = item.Id > 0 ? 0 : 170;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            // Runs after the catch too, so the wait cursor is cleared whether loading succeeded or
            // failed.
            Cursor = Cursors.Arrow;
        }
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid carries the PrintMode value; a non-numeric Uid throws here
                // and is reported by the catch.
                short printmode = Convert.ToInt16(((MenuItem)sender).Uid);
                string dates = string.Format("{0:dd MMM yyy} to {1:dd MMM yyy}", from, to);
                if (printmode == (int)PrintMode.ExportToExcel)
                {
                    Common.ExportToExcel(this.Models, dates);
                    return;
                }
                // Each row gets its own title from its FullName; if no filter has run, Models is
                // null and Select throws, which the catch shows as an alert.
                Common.Print("DriveJobs", this.Models
                   .Select(x => new ReportData
                   {
                       Date = x.Enteredon,
                       FullName = x.FullName,
                       Description = x.Description,
                       Destination = x.Destination,
                       Distance = Convert.ToDouble(x.Distance),
                       EstimatedTime = x.EstimatedTime,
                       Status = x.Status,
                       MobileNo = x.MobileNo,
                       PickUp = x.PickUp,
                       EndDate = x.EndDate,
                       ActualTime = x.ActualTime,
                       Title=  string.Concat("Drive Job Report for ", x.FullName),
                       Filter = string.Format("Between {0:dd-MMM-yyy} and {1:dd-MMM-yyy}", from.Date, to.Date)
                   }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), 
                   PrintOrientations.Landscape, PrintSize.A4);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            
        }
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }

        /// <summary>
        /// Sort state lives in _path and _descending, passed by ref so Common.OrderGridView can
        /// update it between clicks; the reordered list goes back through the Models setter.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e) { if (Models == null) return; Models = Common.OrderGridView<DriveJobView>(Models, sender as GridViewColumnHeader, ref _path, ref _descending); }

    }
}
