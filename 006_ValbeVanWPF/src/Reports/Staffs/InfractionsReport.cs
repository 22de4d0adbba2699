/*
 * Lists staff infractions for one chosen staff member and date range, with column sorting and
 * printing. Filter opens a StaffDateRangeFilter dialog filled with the last dates and staff
 * choice, and on OK loads rows from Report.GetInfractions into the list through Models. Header
 * clicks re-sort whatever Models holds, and Print turns those same rows into ReportData, so both
 * act on the last loaded result. Each handler catches its own exceptions and shows them with
 * App.Alert.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using ValbeVan.Common.Enums;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.WPF.Reports.Staffs;
using ValbeVan.Repository;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Staffs
{
    /// <summary>
    /// Interaction logic for InfractionsReport.xaml
    /// </summary>
    public partial class InfractionsReport : UserControl
    {
        /// <summary>
        /// The default range starts on the first day of the current month and ends now. It is built
        /// by formatting today with the day fixed to 01 and parsing that text back with the current
        /// culture.
        /// </summary>
        DateTime from = Convert.ToDateTime($"{DateTime.Now:01/MMM/yyy}"),
                    to = DateTime.Now;
        /// <summary>
        /// Binding path of the column last sorted on, compared with the clicked column to decide
        /// the direction.
        /// </summary>
        string Path = string.Empty;
        /// <summary>
        /// Index (not id) of the staff last picked in the dialog, so the next dialog reselects it.
        /// </summary>
        int staff;
        bool Descending;
        public InfractionsReport()
        {
            InitializeComponent();
        }

        protected List<InfractionView> Models
        {
            get { return (List<InfractionView>)this.lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource before assigning makes the list rebind even when a
                // re-sorted list replaces the old one.
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }
        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                StaffDateRangeFilter filter = new StaffDateRangeFilter("Infractions Filter");
                filter.cmbStaff.ItemsSource = Report.GetStaffs(false);
                filter.txtFrom.SelectedDate = from;
                filter.txtTo.SelectedDate = to;
                filter.cmbStaff.SelectedIndex = staff;
                filter.ShowDialog();
                // On OK the chosen values are saved back into the fields, so the next dialog, the
                // sort and the print use them.
                if (filter.DialogResult.Value)
                {
                    from = filter.txtFrom.SelectedDate.Value;
                    to = filter.txtTo.SelectedDate.Value;
                    staff = filter.cmbStaff.SelectedIndex;
                    ListItem item = (ListItem)filter.cmbStaff.SelectedItem;
                    txHeader.Text = $"Attendance report for {item.Description}".ToUpper();
                    txSummary.Text = $"{from:dd-MMM-yyy} to {to:dd-MMM-yyy}";
                    this.Cursor = Cursors.Wait;
                    Models = Report.GetInfractions(from, to, item.Id);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            // Sits outside the try, so the cursor returns to the arrow after both success and an
            // error.
            this.Cursor = Cursors.Arrow;
        }
        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader gvc = (GridViewColumnHeader)sender;
                string path = ((System.Windows.Data.Binding)gvc.Column.DisplayMemberBinding).Path.Path;
                // Clicking the same column again flips the direction, and any other column starts
                // ascending: Date, Date, Staff gives ascending, descending, ascending.
                this.Descending = Path.Equals(path, StringComparison.CurrentCultureIgnoreCase) ? !this.Descending : false;
                this.Path = path;
                // Reflection reads the property named by the binding path from each row, and the
                // sorted copy goes back through Models to rebind.
                this.Models = this.Descending ? this.Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList()
                    : this.Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid holds the numeric PrintMode value, and pages are always
                // landscape A4.
                Common.Print(
                            "Infractions",
                            from x in this.Models
                            select new ReportData
                            {
                                // Each row carries the infraction's staff, date and description and the date-range filter text.
                                Staff = x.Staff,
                                Date = x.Date,
                                Description = x.Description,
                                Filter = $"Between {from.Date:dd-MMM-yyy} and {to.Date:dd-MMM-yyy}"
                            },
                            (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid),
                            ValbeVan.Common.Enums.PrintOrientations.Landscape,
                            ValbeVan.Common.Enums.PrintSize.A4
                        );
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the control's height minus 108, never below zero: for a height of 500
            // it gets 392.
            this.lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
