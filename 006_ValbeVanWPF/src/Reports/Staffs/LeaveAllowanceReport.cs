/*
 * Lists leave allowance credits, debits and balances for a chosen staff member, or for everyone,
 * over a date range. Filter opens a StaffDateRangeFilter dialog filled with the last dates and
 * staff index, then loads rows from Report.GetLeaveAllowance into the list through Models. Header
 * clicks re-sort Models in place of a new query. Print either exports those rows to Excel or maps
 * them to ReportData for Common.Print, depending on the menu item's mode.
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
    /// Interaction logic for LeaveAllowanceReport.xaml
    /// </summary>
    public partial class LeaveAllowanceReport : UserControl
    {
        /// <summary>
        /// The default range runs from the first day of the current month, parsed from formatted
        /// text with the current culture, to now.
        /// </summary>
        DateTime from = Convert.ToDateTime($"{DateTime.Now:01/MMM/yyy}"),
                    to = DateTime.Now;
        /// <summary>
        /// Binding path of the last sorted column, used to tell a repeat click from a new column.
        /// </summary>
        string Path = string.Empty;
        int staff;
        bool Descending;
        public LeaveAllowanceReport()
        {
            InitializeComponent();
        }

        protected List<FreeDayView> Models
        {
            get { return (List<FreeDayView>)this.lst.ItemsSource; }
            set
            {
                // Nulling ItemsSource first forces the list to rebind to the new list.
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(this.lst.ItemsSource).Refresh();
            }
        }
        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                StaffDateRangeFilter filter = new StaffDateRangeFilter("Leave Allowance Filter");
                filter.cmbStaff.ItemsSource = Report.GetStaffs(false);
                filter.txtFrom.SelectedDate = from;
                filter.txtTo.SelectedDate = to;
                filter.cmbStaff.SelectedIndex = staff;
                filter.ShowDialog();
                // On OK, the dates and staff index are saved for the next dialog, the sort and the
                // print.
                if (filter.DialogResult.Value)
                {
                    from = filter.txtFrom.SelectedDate.Value;
                    to = filter.txtTo.SelectedDate.Value;
                    staff = filter.cmbStaff.SelectedIndex;
                    ListItem item = (ListItem)filter.cmbStaff.SelectedItem;
                    this.Cursor = Cursors.Wait;
                    // ToList is needed because the Models getter casts ItemsSource back to a List.
                    Models = Report.GetLeaveAllowance(from, to, item.Id).ToList();
                    txHeader.Text = $"Leave Allowance Report for {item.Description}".ToUpper();
                    txSummary.Text = $"{from:dd-MMM-yyy} to {to:dd-MMM-yyy}";
                    // A staff id above zero means one person is shown, so the staff column is
                    // collapsed to zero width; otherwise it is 200 wide.
                    colStaff.Width = item.Id > 0 ? 0 : 200;
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
            // Restores the cursor whether loading succeeded or failed.
            this.Cursor = Cursors.Arrow;
        }
        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader gvc = (GridViewColumnHeader)sender;
                string path = ((System.Windows.Data.Binding)gvc.Column.DisplayMemberBinding).Path.Path;
                // A repeat click on the same column flips between ascending and descending, and a
                // new column starts ascending.
                this.Descending = Path.Equals(path, StringComparison.CurrentCultureIgnoreCase) ? !this.Descending : false;
                this.Path = path;
                // Each row's sort key is read by reflection from the property named in the
                // column's binding path.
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
                // The clicked menu item's Uid carries the PrintMode number, which picks Excel
                // export or a print mode.
                PrintMode printMode = (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid);
                string filter = $"{from:dd MMM yyy} to {to:dd MMM yyy}";
                // Excel mode sends the raw rows and the range text to ExportToExcel, skipping the
                // ReportData mapping.
                if(printMode == PrintMode.Excel)
                {
                    Common.ExportToExcel(this.Models, filter);
                }
                else
                    Common.Print(
                                "LeaveAllowanceReport",
                                from x in this.Models
                                select new ReportData
                                {
                                    // A null Balance becomes its type's default value through
                                    // GetValueOrDefault. Every row carries the same range text as
                                    // Filter.
                                    FullName = x.FullName,
                                    Designation = x.Designation,
                                    Credit = x.Credit,
                                    Debit = x.Debit,
                                    Balance = x.Balance.GetValueOrDefault(),
                                    Filter = filter
                                },
                                printMode,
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
            // Same sizing as the infractions report: the list keeps 108 units free above it, so a
            // height of 600 leaves it 492.
            this.lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
