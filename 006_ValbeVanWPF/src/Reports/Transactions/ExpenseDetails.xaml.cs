/*
 * Lists expense records for a chosen date range, expense item and staff member, and shows their
 * total amount and record count. Filter reopens a dialog pre-filled with the last criteria, then
 * loads matching expenses from the repository in date order. Assigning Models is the single point
 * that rebinds the list and recomputes the totals, so filtering and column sorting both go through
 * it. Print either exports the current rows to Excel or prints them, depending on the menu item
 * clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ValbeVan.Entities;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using ValbeVan.Common.Enums;

namespace ValbeVan.WPF.Reports.Transactions
{
    public partial class ExpenseDetails
    {
        /// <summary>
        /// The setter takes a non-null list and clears ItemsSource before rebinding so the view
        /// starts fresh. It then sums Amount for the footer, so amounts 10.5 and 4.25 show "Total:
        /// 14.75".
        /// </summary>
        protected List<ExpenseView> Models
        {
            get => lst.ItemsSource as List<ExpenseView>;
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtGross.Text = $"Total: {value.Sum(x => x.Amount):N2}";
                txtCount.Text = $"No of Records: {value.Count:N0}";
            }
        }
        /// <summary>
        /// The filter state is kept between dialog openings; staff and item hold combo box indices
        /// rather than ids.
        /// </summary>
        DateTime from = DateTime.Now, to = DateTime.Now;
        int staff, item;
        /// <summary>
        /// Descending and Path remember the last sorted column so a repeat click on it can flip the
        /// direction.
        /// </summary>
        private bool Descending = false;
        string Path = string.Empty;

        public ExpenseDetails() { InitializeComponent(); }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                GridViewColumnHeader header = sender as GridViewColumnHeader;
                // The column's DisplayMemberBinding path is used as a property name on
                // ExpenseView. A column without such a binding throws here and ends in the alert.
                string path = (header.Column.DisplayMemberBinding as Binding).Path.Path;

                // Clicking the same column again toggles the order, and a new column starts
                // ascending. For example, Amount sorts ascending, Amount again sorts descending,
                // then Date sorts ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase)) Descending = !Descending;
                else Descending = false;

                Path = path;
                // Each row's value is read by reflection, so the binding path must be a plain
                // property name; a nested path finds no property and throws.
                Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList() : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                ExpenseDetailsFilter dialog = new ExpenseDetailsFilter();
                dialog.cmbItem.ItemsSource = ValbeVan.Repository.Report.GetExpenseItems();
                dialog.cmbStaff.ItemsSource = ValbeVan.Repository.Report.GetStaffs(false);
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                // Restoring the saved indices reselects the previous choices; both start at 0, the
                // first entry.
                dialog.cmbItem.SelectedIndex = item;
                dialog.cmbStaff.SelectedIndex = staff;
                dialog.ShowDialog();

                // Only a dialog closed with a true result applies the new criteria.
                if ((bool)dialog.DialogResult)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    item = dialog.cmbItem.SelectedIndex;
                    staff = dialog.cmbStaff.SelectedIndex;
                    // The ids of the chosen list items go to the repository, and the results are
                    // ordered by Date before display.
                    Models = Repository.Report.GetExpenses(from, to, (dialog.cmbItem.SelectedItem as ListItem).Id, (dialog.cmbStaff.SelectedItem as ListItem).Id).OrderBy(x => x.Date).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked menu item's Uid text is parsed as a number and cast to PrintMode.
                PrintMode mode = (PrintMode)Convert.ToInt16((sender as MenuItem).Uid);
                string filter = $"Expenses logs from {from:MMM dd, yyy} to {to:MMM dd, yyy}";
                // The Excel export receives the ExpenseView rows as they are. Other modes map each
                // row to ReportData, repeating the same date-range caption on every row.
                if (mode == PrintMode.ExportToExcel) Common.ExportToExcel(Models, filter);
                else Common.Print("Expenses", Models.Select(x => new ReportData
                {
                    Date = x.Date,
                    Amount = x.Amount,
                    Description = x.Description,
                    Cost = x.Cost,
                    Quantity = x.Quantity,
                    EnteredOn = x.EnteredOn,
                    ReceiptNo = x.ReceiptNo,
                    Remarks = x.Remarks,
                    Staff = x.Staff,
                    Transactor = x.Transactor,
                    Filter = filter
                }), (PrintMode)Convert.ToInt16((sender as MenuItem).Uid), PrintOrientations.Landscape, PrintSize.Desktop48);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// The list fills the window minus 100 pixels. Math.Max stops the height from going
        /// negative, which WPF rejects for Height.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) { lst.Height = Math.Max(0, ActualHeight - 100); }
    }
}
