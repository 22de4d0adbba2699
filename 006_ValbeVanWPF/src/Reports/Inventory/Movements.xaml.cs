/*
 * Stock movements report screen. Filter asks MovementsFilter for a date range and a staff member,
 * then loads matching movements from Report into Models, which rebinds the list and refreshes the
 * footer totals. The chosen dates and staff index stay in fields so the dialog reopens with them.
 * Header clicks re-sort the loaded rows in memory. Print and ViewDetails work on those same rows.
 * Every handler shows an exception's message through App.Alert.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ValbeVan.Common;
using ValbeVan.Entities;
using FirstFloor.ModernUI.Windows.Controls;
using LiveCharts.Wpf;
using ValbeVan.Repository;
using ValbeVan.Common.Enums;
using ValbeVan.WPF.Reports.SalesReport;
using System.Windows.Controls;
using System.Windows.Data;

namespace ValbeVan.WPF.Reports.Inventory
{
    /// <summary>
    /// Interaction logic for Movements.xaml
    /// </summary>
    public partial class Movements
    {

        /// <summary>
        /// Both dates start as the current moment, and staff starts at index 0, the first combo
        /// entry.
        /// </summary>
        DateTime from = DateTime.Now;
        DateTime to = DateTime.Now;
        int staff;

        protected IEnumerable<MovementView> Models
        {
            get { return (IEnumerable<MovementView>)lst.ItemsSource; }
            // Clearing ItemsSource before assigning forces a rebind even when the same list is set
            // again; for rows of 100, 250.5 and 49.5 the footer reads "Total: 400.00" and "No of
            // Records: 3".
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtGross.Text = String.Format("Total: {0:N2}", value.Sum(x => x.TotalValue));
                txtCount.Text = String.Format("No of Records: {0:N0}", value.Count());
            }
        }

        public Movements()
        {
            InitializeComponent();
        }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new MovementsFilter();
                dialog.cmbStaff.ItemsSource = Report.GetStaffs(false);
                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                // Staff is restored as a combo position rather than an Id, so it selects whatever
                // entry sits at that index in the freshly loaded list.
                dialog.cmbStaff.SelectedIndex = staff;
                dialog.ShowDialog();
                // Cancel leaves DialogResult false, so the fields and current rows stay unchanged.
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    staff = dialog.cmbStaff.SelectedIndex;
                    // The selected combo item is cast to ListItem, and its Id filters the query;
                    // ToList fixes the rows so sorting and totals work on a stable list.
                    Models = Report.GetMovements(from, to, ((ListItem)dialog.cmbStaff.SelectedItem).Id).ToList();
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        private ReportData ToReportData(MovementView x) => (new ReportData { Date = x.EnteredOn, ReceiptNo = x.MovementNo, FromStore = x.FromStore, ToStore = x.ToStore, Staff = x.Staff, Amount = x.TotalValue, Authourization = x.Received, Filter = $"{from:dd MMM yyy} to {to:dd MMM yyy}" });

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The clicked menu item's Uid holds the numeric PrintMode; each row's Filter text
                // carries the current date range onto the printout.
                Common.Print("Movement", Models.Select(x => new ReportData { Date = x.EnteredOn, ReceiptNo = x.MovementNo, FromStore = x.FromStore, ToStore = x.ToStore, Staff = x.Staff, Amount = x.TotalValue, Authourization = x.Received, Filter = $"{from:dd MMM yyy} to {to:dd MMM yyy}" }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.A4);
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
        /// <summary>
        /// Leaves 108 pixels for the rest of the page: a height of 500 gives the list 392, and
        /// anything under 108 clamps to 0.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) => lst.Height = Math.Max(0, ActualHeight - 108);
        string Path = string.Empty;
        bool Descending;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader)sender;
                var path = ((Binding)header.Column.DisplayMemberBinding).Path.Path;
                // Clicking the same column again flips direction, while a new column starts
                // ascending: Staff ascending, Staff descending, then Amount ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.Descending = !this.Descending;
                }
                else
                {
                    this.Descending = false;
                }
                this.Path = path;
                // The sort key is read by reflection from the property named by the column's
                // binding path.
                this.Models = this.Descending ? this.Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList() : this.Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o, null)).ToList();
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                if (lst.SelectedIndex >= 0)
                {
                    var mov = Report.GetMovement(((MovementView)lst.SelectedItem).MoveId);
                    // Only items whose stock has a positive StockOut are listed; the subtitle
                    // names both stores and the entry time.
                    var details = new StockDetailsDialog(mov.MovementItems.Where(x=> x.Stock.StockOut > 0).Select(x => new StockDetailsItem(x)), $"From {mov.FromStore.Name} to {mov.ToStore.Name} on {mov.EnteredOn:dd MMM yyy HH:mm}", $"STOCK MOVEMENT - #{mov.MovementNo}");
                    details.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
    }
}
