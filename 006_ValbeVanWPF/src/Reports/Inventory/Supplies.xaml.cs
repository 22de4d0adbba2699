/*
 * Supplied-products report screen. Filter reuses SalesFilter in supplies mode, preloaded with the
 * remembered selections. It stores the new selections and loads matching supplies from Report into
 * Models, which rebinds the list and updates the gross total and record count. Header clicks
 * re-sort the loaded rows in memory, Print sends them to Common.Print, and ViewDetails opens the
 * journal behind one supply. Each handler reports exceptions through App.Alert.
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
    /// Interaction logic for Supplies.xaml
    /// </summary>
    public partial class Supplies
    {

        /// <summary>
        /// The default range runs from midnight today to midnight tomorrow, covering the current
        /// day.
        /// </summary>
        DateTime from = DateTime.Now.Date;
        DateTime to = DateTime.Now.Date.AddDays(1);
        /// <summary>
        /// Filter selections are kept as combo indices, alongside the chosen item Ids and search
        /// text, so reopening the dialog restores them.
        /// </summary>
        int filterList;
        int staff;
        private int transactor;
        int store=0;
        /// <summary>
        /// Nulling ItemsSource first forces a rebind; the footer then sums Gross, so rows with
        /// Gross 120 and 80 show "Total: 200.00".
        /// </summary>
        protected List<ProductSupply> Models
        {
            get { return (List<ProductSupply>)lst.ItemsSource; }
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                txtGross.Text = String.Format("Total: {0:N2}", value.Sum(x => x.Gross));
                txtCount.Text = String.Format("No of Records: {0:N0}", value.Count());
            }
        }
        List<int> filterItems = new List<int>();
        string q = string.Empty;
        public Supplies()
        {
            InitializeComponent();
        }
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new SalesFilter("Supplies Filter");
                // Every remembered setting, including the search text, is handed to the dialog
                // before it opens.
                dialog.SetForSupplies(from, to, filterList, store, staff, transactor, filterItems,q);
                dialog.ShowDialog();
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    filterList = dialog.cmbListModes.SelectedIndex;
                    staff = dialog.cmbStaff.SelectedIndex;
                    transactor = dialog.cmbTransactor.SelectedIndex;
                    store = dialog.cmbStore.SelectedIndex;
                    filterItems = dialog.FilterItems;
                    q = dialog.SearchText;

                    // The query takes the list mode, item Ids and staff, transactor and store Ids
                    // from the dialog's own properties; the stored indices only restore the dialog
                    // next time.
                    Models = Report.GetSuppliedProducts(from, to, dialog.FilterList, dialog.FilterItems, dialog.StaffId, dialog.TransactorId, dialog.StoreId).ToList();
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        private ReportData ToReportData(ProductSupply x) => (new ReportData
        {
            Date = x.EnteredOn,
            ReceiptNo = x.ReceiptNo,
            Staff = x.Staff,
            Product = x.Description,
            Category = x.Category,
            Manufacturer = x.Manufacturer,
            Price = x.Price,
            Quantity = x.Quantity,
            Gross = x.Gross,
            Discount = x.Discount,
            Net = x.Net,
            Supplier = x.Transactor,
            Filter = $"{from:MMM dd, yyy} to {to:MMM dd, yyy}"
        });

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The menu item's Uid supplies the numeric PrintMode; each supply is mapped to a
                // ReportData whose Filter text shows the current range.
                Common.Print("Supplies", Models.Select(x => new ReportData
                {
                    Date = x.EnteredOn,
                    ReceiptNo = x.ReceiptNo,
                    Staff = x.Staff,
                    Product = x.Description,
                    Category = x.Category,
                    Manufacturer = x.Manufacturer,
                    Price = x.Price,
                    Quantity = x.Quantity,
                    Gross = x.Gross,
                    Discount = x.Discount,
                    Net = x.Net,
                    Supplier = x.Transactor,
                    Filter = $"{from:MMM dd, yyy} to {to:MMM dd, yyy}"
                }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Portrait, PrintSize.A4);
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }

        string Path = string.Empty;
        bool Descending;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader)sender;
                var path = ((Binding)header.Column.DisplayMemberBinding).Path.Path;
                // Repeating a column flips the direction, while a different column resets to
                // ascending.
                if (Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    this.Descending = !this.Descending;
                }
                else
                {
                    this.Descending = false;
                }
                this.Path = path;
                // Each row's value is fetched by reflection from the property named by the column
                // binding's path.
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
                    // Opens the journal linked to the selected supply's StockId; with no selection
                    // nothing happens.
                    var details = new InvoicesDetails(Report.GetJournalFromStock(((ProductSupply)lst.SelectedItem).StockId));
                    details.ShowDialog();
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }
        }
        /// <summary>
        /// Gives the list the page height minus 108 pixels, never below 0: a height of 600 gives
        /// 492.
        /// </summary>
        private void this_SizeChanged(object sender, SizeChangedEventArgs e) => lst.Height = Math.Max(0, ActualHeight - 108);
    }
}
