/*
 * Shows a report of stock reward and sample items in a list that is filled only after the user
 * confirms the filter dialog. The private fields keep the last confirmed filter choices so the
 * dialog reopens with them. The date range and the derived title also feed the printed report and
 * the details dialog. Both the filter and the column-sort handler assign Models, which rebinds the
 * list and recomputes the totals line. Printing reads the current rows, and the details dialog
 * reads the selected row.
 */
namespace ValbeVan.WPF.Reports.Inventory
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Entities;
    using Repository;
    using FirstFloor.ModernUI.Windows.Controls;
    using WPF.Reports.SalesReport;

    /// <summary>
    /// Interaction logic for IncentiveItems.xaml
    /// </summary>
    public partial class IncentiveItems
    {
        /// <summary>
        /// Date range and dialog selections from the last confirmed filter; the int fields hold
        /// combo box indexes, not ids, so they can be handed straight back to the dialog.
        /// </summary>
        DateTime from;
        DateTime to;
        int filterList;
        int staff;
        int transactor;
        int trnx;
        int store;
        int type;
        List<int> filterItems;
        string q;
        private string _title;
        /// <summary>
        /// Clicking the column that is already sorted toggles the direction, and clicking another
        /// column sorts it ascending. Rows are ordered by reading, through reflection, the property
        /// named by the column's binding path, so only columns bound with a plain Binding can be
        /// sorted; any other case throws and is shown as an alert.
        /// </summary>
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var header = (GridViewColumnHeader)sender;
                string path = ((Binding)header.Column.DisplayMemberBinding).Path.Path;
                if (this.Path.Equals(path, StringComparison.CurrentCultureIgnoreCase))
                {
                    Descending = !Descending;
                }
                else
                {
                    this.Descending = false;
                }
                Path = path;
                Models = Descending ? Models.OrderByDescending(o => o.GetType().GetProperty(path).GetValue(o)).ToList() : Models.OrderBy(o => o.GetType().GetProperty(path).GetValue(o)).ToList();
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        public IncentiveItems()
        {
            // The default range runs from midnight today up to midnight tomorrow.
            this.from = DateTime.Now.Date;
            this.to = this.from.AddDays(1);
            this.filterItems = new List<int>();
            q = "";
            this._title = "";
            this.Path = string.Empty;
            InitializeComponent();
        }

        protected List<IncentiveItemView> Models
        {
            get => (List<IncentiveItemView>)this.lst.ItemsSource;
            // Setting ItemsSource to null first forces the list to rebind even when the same list
            // instance is assigned again. Totals split the Value column by sign: values 10 and -4
            // give Received 10.00, Sent -4.00, Total 6.00 and No of Records 2.
            set
            {
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
                this.txtTotals.Text = $"Received: {value.Where(x => x.Value > 0).Sum(x => x.Value):N2}  ";
                this.txtTotals.Text += $"Sent: {value.Where(x => x.Value < 0).Sum(x => x.Value):N2}  ";
                this.txtTotals.Text += $"Total: {value.Sum(x => x.Value):N2}  ";
                this.txtTotals.Text += $"No of Records: {value.Count():N0}";
            }
        }

        string Path;
        bool Descending;

        void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is primed with the stored selections. After it is confirmed, the
                // indexes are saved for next time, while the query itself uses the ids the dialog
                // resolves, such as StaffId and StoreId.
                var dialog = new SalesFilter("Stock Filter");
                dialog.SetForIncentives(this.from, this.to, this.filterList, this.store, this.staff, this.transactor, this.type, this.trnx, this.filterItems, this.q);
                dialog.ShowDialog();
                if (dialog.DialogResult.Value)
                {
                    this.from = dialog.txtFrom.SelectedDate.Value;
                    this.to = dialog.txtTo.SelectedDate.Value;
                    this.filterList = dialog.cmbListModes.SelectedIndex;
                    this.staff = dialog.cmbStaff.SelectedIndex;
                    this.transactor = dialog.cmbTransactor.SelectedIndex;
                    this.store = dialog.cmbStore.SelectedIndex;
                    this.type = dialog.cmbType.SelectedIndex;
                    this.trnx = dialog.cmbTranx.SelectedIndex;
                    this.filterItems = dialog.FilterItems;
                    this.q = dialog.SearchText;
                    this.SetTitle(dialog.Tranx);
                    this.Models = Report.GetIncentiveItems(from, to, dialog.FilterList, dialog.FilterItems, dialog.StaffId, dialog.TransactorId, dialog.StoreId, dialog.TypeId, dialog.Tranx).ToList();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        /// <summary>
        /// A Tranx of 0 means stock rewards, 1 means samples, and any other value means both; the
        /// title is reused by printing and by the details dialog.
        /// </summary>
        private void SetTitle(int typeId)
        {
            switch (typeId)
            {
                case 0:
                    this._title = "Stock Reward Items Report";
                    break;
                case 1:
                    this._title = "Samples Items Report";
                    break;
                default:
                    this._title = "Stock Reward & Samples Items Report";
                    break;
            }
        }
        void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // The print mode comes from the clicked menu item's Uid, parsed as a short and
                // cast to PrintMode. Every row carries the same upper-cased title and date range
                // text.
                Common.Print("IncentiveItems",
                    Models.Select(x => new ReportData
                    {
                        Date = x.EnteredOn,
                        ReceiptNo = x.No,
                        Code = x.Code,
                        Product = x.Description,
                        Manufacturer = x.Manufacturer,
                        Category = x.Category,
                        StockIn = x.StockIn,
                        StockOut = x.StockOut,
                        Quantity = x.Quantity,
                        Price = x.Price,
                        Gross = x.Gross,
                        Store = x.Store,
                        Staff = x.Staff,
                        Transactor = x.Transactor,
                        Description = x.Remarks,

                        Title = this._title.ToUpper(),
                        Filter = $"{from:MMM dd, yyy} to {to:MMM dd, yyy}"
                    }).ToList(),
                    (ValbeVan.Common.Enums.PrintMode)(Convert.ToInt16((sender as MenuItem).Uid)));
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
                // Does nothing when no row is selected; otherwise it loads the lines of the
                // selected incentive by its IncentiveId and shows them along with who entered it
                // and when.
                if (lst.SelectedIndex >= 0)
                {
                    var model = (IncentiveItemView)lst.SelectedItem;
                    var details = new StockDetailsDialog(Report.GetIncentiveItems(model.IncentiveId).Select(x => new StockDetailsItem(x)), $"{model.Remarks} on {model.EnteredOn:dd MMM yyy} by {model.EnteredBy}", $"{this._title} Details - {model.No}");
                    details.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps the list 105 pixels shorter than the page and never below zero, so a 600-high
            // page gives a 495-high list and an 80-high page gives 0.
            this.lst.Height = Math.Max(0, this.ActualHeight - 105);
        }
    }
}
