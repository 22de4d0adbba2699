/*
 * Three WPF inventory report views share one pattern. TransferHistoryFilter is a modal dialog that
 * TransferHistory fills with lookup lists and the previous selections, then reads back after
 * Submit. TransferHistory keeps those selections as indexes in fields, loads rows through
 * Report.GetTransferHistory, and supports printing, a per-transfer details dialog and column-click
 * sorting. ProductLogs does the same with ProductLogFilter and Common.OrderGridView. In both
 * controls, assigning Models rebinds the list and rewrites the summary text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using FirstFloor.ModernUI.Windows.Controls;

using ValbeVan.Repository;
using ValbeVan.Data;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;

using System.ComponentModel;

namespace ValbeVan.WPF.Reports.Inventory
{
    using OutletTransferItemView = ValbeVan.Entities.OutletTransferItemView;
    public partial class TransferHistoryFilter : ModernDialog
    {
        #region Filter Properties

        public List<ListItem> Departments { get; set; }
        public List<ListItem> Categories { get; set; }
        public List<ListItem> Manufacturers { get; set; }
        public List<ListItem> Products { get; set; }
        public List<ListItem> Stores { get; set; }
        public List<ListItem> CurrentList { get; set; }
        /// <summary>
        /// Casts the selected item's Id to the enum, so reading this with no mode selected throws.
        /// </summary>
        public SalesFilterList FilterList => (SalesFilterList)((ListItem)cmbListModes.SelectedItem).Id;
        public int StaffId => ((ListItem)cmbStaff.SelectedItem).Id;
        public int OutletId => ((ListItem)cmbOutlet.SelectedItem).Id;
        public int TypeId => ((ListItem)cmbType.SelectedItem).Id;
        public string SearchText => txtQ.Text;
        /// <summary>
        /// The getter returns the Ids of the selected rows. The setter needs lst.ItemsSource to be
        /// a List&lt;ListItem&gt;, and it adds matching rows to the current selection without
        /// clearing it first.
        /// </summary>
        public List<int> FilterItems { get { return lst.SelectedItems.Cast<ListItem>().Select(x => x.Id).ToList(); } set { ((List<ListItem>)lst.ItemsSource).Where(x => value.Contains(x.Id)).ToList().ForEach((ListItem item) => { lst.SelectedItems.Add(item); }); } }

        #endregion

        #region Filter Event Handlers

        /// <summary>
        /// Filters CurrentList by a case-insensitive substring match on Key, so "cola" matches
        /// "Coca-Cola". A null CurrentList throws here, and the catch shows the error in an alert.
        /// </summary>
        public void Search(object sender, KeyEventArgs e)
        {
            try
            {
                lst.ItemsSource = CurrentList.Where(x => x.Key.ToLower().Contains(txtQ.Text.ToLower())).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Each mode points CurrentList at a copy of its source list, so later searches never
        /// change the source. A mode not handled here leaves CurrentList as it was.
        /// </summary>
        private void cmbListModes_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                switch ((SalesFilterList)((ListItem)cmbListModes.SelectedItem).Id)
                {
                    case SalesFilterList.Products:
                        CurrentList = Products.ToList();
                        break;
                    case SalesFilterList.Categories:
                        CurrentList = Categories.ToList();
                        break;
                    case SalesFilterList.Departments:
                        CurrentList = Departments.ToList();
                        break;
                    case SalesFilterList.Manufacturers:
                        CurrentList = Manufacturers.ToList();
                        break;
                    case SalesFilterList.Outlets:
                        CurrentList = Stores.ToList();
                        break;
                }

                // The old search text belonged to the previous list, so it is cleared and the new
                // list shows unfiltered.
                txtQ.Text = "";
                lst.ItemsSource = CurrentList;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// A missing date raises an alert and leaves the dialog open. Setting DialogResult to true
        /// closes it, and the caller then reads the chosen values.
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (String.IsNullOrEmpty(txtFrom.Text))
                    throw new InvalidOperationException("Please enter a start date");

                if (String.IsNullOrEmpty(txtTo.Text))
                    throw new InvalidOperationException("Please enter an end date");

                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        #endregion

        public TransferHistoryFilter() : base()
        {
            InitializeComponent();
            // Replaces the default buttons with a Submit button, which Enter triggers, plus the
            // standard cancel button.
            Buttons = new Button[] { new Button() { Content = "Submit", IsDefault = true }, CancelButton };
            Buttons.First().Click += new RoutedEventHandler(Submit_Click);
        }
    }

    public partial class TransferHistory : UserControl
    {
        /// <summary>
        /// Setting ItemsSource to null first makes the list rebind even when it gets the same
        /// collection again. Total-in and Total-out each sum Gross over one transfer type, while
        /// Balance sums every row. For example, an in-row of 100 and an out-row of 40 give Total-in
        /// 100.00, Total-out 40.00 and Balance 140.00.
        /// </summary>
        protected IEnumerable<OutletTransferItemView> Models { get { return (IEnumerable<OutletTransferItemView>)lst.ItemsSource; } set { lst.ItemsSource = null; lst.ItemsSource = value; CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh(); txtTotals.Text = String.Format("Total-in: {0:N2}  ", value.Where(x => x.TypeId == (int)StockTypes.OutletTransferIn).Sum(x => x.Gross)); txtTotals.Text += String.Format("Total-out: {0:N2}  ", value.Where(x => x.TypeId == (int)StockTypes.OutletTransferOut).Sum(x => x.Gross)); txtTotals.Text += String.Format("Balance: {0:N2}  ", value.Sum(x => x.Gross)); txtTotals.Text += String.Format("Records: {0:N0}", value.Count()); } }

        /// <summary>
        /// These fields keep the last accepted filter so the dialog reopens with it. The combo
        /// selections are stored as indexes, not Ids.
        /// </summary>
        DateTime from = DateTime.Now, to = DateTime.Now;
        string receipt = "";
        int filterList = 0, outlet = 0, type = 0, staff = 0;
        List<int> filterItems = new List<int>();

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // The lists are set in the initializer so they exist before any selection change
                // asks for them.
                var dialog = new TransferHistoryFilter()
                {
                    Departments = Report.GetDepartments("All Departments"),
                    Categories = Report.GetCategories("All Categories"),
                    Manufacturers = Report.GetManufacturers("All Manufacturers"),
                    Products = Report.GetProducts(),
                    Stores = Report.GetStores()
                };
                dialog.cmbListModes.ItemsSource = Report.GetSalesFilterModes();
                dialog.cmbOutlet.ItemsSource = Report.GetOutlets();
                dialog.cmbType.ItemsSource = Report.GetStockTypes(StockTypes.OutletTransferIn, StockTypes.OutletTransferOut);
                dialog.cmbStaff.ItemsSource = Report.GetStaffs(false);

                dialog.txtFrom.SelectedDate = from;
                dialog.txtTo.SelectedDate = to;
                // Setting this index fires cmbListModes_SelectionChanged, which fills lst and
                // clears txtQ. That is why txtQ is set only after this line.
                dialog.cmbListModes.SelectedIndex = filterList;
                dialog.cmbOutlet.SelectedIndex = outlet;
                dialog.cmbType.SelectedIndex = type;
                dialog.cmbStaff.SelectedIndex = staff;
                dialog.txtQ.Text = receipt;

                dialog.ShowDialog();
                // The stored state and the rows are replaced only when Submit closed the dialog.
                if (dialog.DialogResult.Value)
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    filterList = dialog.cmbListModes.SelectedIndex;
                    staff = dialog.cmbStaff.SelectedIndex;
                    outlet = dialog.cmbOutlet.SelectedIndex;
                    type = dialog.cmbType.SelectedIndex;
                    filterItems = dialog.FilterItems;
                    // Calling ToList keeps the rows in a list, so the totals, sorting and printing
                    // do not run the query again.
                    Models = Report.GetTransferHistory(from, to, dialog.FilterList, dialog.FilterItems, dialog.TypeId, dialog.OutletId, dialog.StaffId, dialog.txtSearch.Text).ToList();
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
                // Each row is mapped to the shared ReportData shape. The menu item's Uid holds the
                // numeric PrintMode. If nothing has been loaded yet, Models is null and the error
                // ends up in the alert.
                Common.Print("TransferHistory", Models.Select(x => new ReportData() { Date = x.Date, ReceiptNo = x.TransferNo, Description = x.Remarks, Product = x.Description, Category = x.Category, Manufacturer = x.Manufacturer, Price = x.Price, Quantity = x.Quantity, Gross = x.Gross, Username = x.Username, Staff = x.Staff, Filter = Shared.GetDateRangeDescription(from, to).ToUpper() }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.Small);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // Does nothing when no row is selected.
                if (lst.SelectedIndex >= 0)
                {
                    var otf = (OutletTransferItemView)lst.SelectedItem;
                    // Loads the items of the selected transfer by TransferId. The caption names
                    // both outlets and the transfer time.
                    var details = new StockDetailsDialog(Report.GetTransferItems(otf.TransferId).Select(x => new StockDetailsItem(x)), String.Format("Transfer from {0} to {1} at {2:dd MMM yyy HH:mm}", otf.OriginatingOutlet, otf.DestinationOutlet, otf.Date), "OUTLET TRANSFER - #" + otf.TransferNo);
                    details.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// The sort key is the column's DisplayMemberBinding path. Clicking the same column again
        /// flips the direction, and a different column starts ascending. Each value is read by
        /// reflection. A column without a Binding, or a click before any data is loaded, throws and
        /// shows an alert.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (sender as GridViewColumnHeader);
                string property = ((header.Column.DisplayMemberBinding as System.Windows.Data.Binding).Path.Path); //sort based on this property
                if (Path.Equals(property, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    Descending = false;
                }
                Path = property;

                if (Descending)
                    Models = Models.OrderByDescending(m => m.GetType().GetProperty(property).GetValue(m, null)).ToList();
                else
                    Models = Models.OrderBy(m => m.GetType().GetProperty(property).GetValue(m, null)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// These fields hold the last sorted property and its direction. Because Path starts empty,
        /// the first click always sorts ascending.
        /// </summary>
        private string Path = string.Empty;
        private bool Descending = false;
        public TransferHistory() : base()
        {
            InitializeComponent();
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        { 
            // The 108 pixels leave room for the totals and toolbar row above the list. A control
            // shorter than that gives a Height of 0.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }

    }

    public partial class ProductLogs : UserControl
    {
        /// <summary>
        /// Like TransferHistory.Models, this rebinds the list, but it only shows a record count.
        /// </summary>
        protected List<ProductLogView> Models { get { return (List<ProductLogView>)lst.ItemsSource; } set { lst.ItemsSource = null; lst.ItemsSource = value; CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh(); txtTotal.Text = String.Format("Total records: {0}", value.Count); } }

        /// <summary>
        /// These fields keep the last accepted filter. pindex is the product row index in the
        /// dialog's list.
        /// </summary>
        DateTime from = DateTime.Now, to = DateTime.Now;
        string q = String.Empty;
        int staff = 0, pindex = 0;

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var dialog = new ProductLogFilter("Product Log Filter");
                // Passes the stored values so the dialog opens with the previous selections.
                dialog.SetForProductLog(from, to, pindex, staff, q);
                dialog.ShowDialog();
                // GetValueOrDefault treats a null result as cancelled.
                if (dialog.DialogResult.GetValueOrDefault())
                {
                    from = dialog.txtFrom.SelectedDate.Value;
                    to = dialog.txtTo.SelectedDate.Value;
                    // q is stored only to refill the dialog's text box. The query below filters by
                    // product and staff alone.
                    q = dialog.txtQ.Text;
                    staff = dialog.cmbStaff.SelectedIndex;
                    pindex = dialog.lst.SelectedIndex;
                    Models = Report.GetProductLogs(from, to, dialog.ProductId, dialog.StaffId).ToList();
                }
            }
            catch (Exception ex)
            {
                // Shows the whole exception text, not just the message as the other handlers do.
                App.Alert(ex.ToString());
            }
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every printed row carries the same caption built from the remembered date range.
                Common.Print("ProductLogs", this.Models.Select(x => new ReportData() { Date = x.Date, Description = x.Details, Product = x.Description, Staff = x.Staff, Filter = String.Format("Product logs from {0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to) }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.Small);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Sorting is skipped until a filter has loaded data.
            if (this.Models == null) return;
            // The path and direction are passed by ref so the helper can update them for the next
            // click.
            this.Models = Common.OrderGridView(this.Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }
        private string _path = String.Empty;
        private bool _descending = false;

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Uses the same 108-pixel allowance as TransferHistory, clamped at 0.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
        public ProductLogs() : base()
        {
            InitializeComponent();
        }
    }

}
