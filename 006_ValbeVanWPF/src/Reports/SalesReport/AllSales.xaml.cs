/*
 * Code-behind for a sales report window that loads sale rows for a filter chosen in a dialog,
 * lists them with a totals line, sorts them by clicked column header, prints or exports them and
 * opens the journal behind a selected row. The filter choices live in fields, so each reopening of
 * the dialog starts from the last accepted values. Every change to the shown rows, whether from
 * filtering or sorting, goes through the Models setter, which rebinds the list and recomputes the
 * totals. Whether profit figures appear is decided once in the constructor from the current user's
 * role.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.WPF.Reports.Inventory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace ValbeVan.WPF.Reports.SalesReport
{

    public partial class AllSales
    {
        //Base on user profit permission, show/hide cost price and profit columns in report
        private readonly bool _showProfit;

        //report filters
        private DateTime from;
        private DateTime to;
        /// <summary>
        /// These hold combo box positions from the filter dialog, used only to restore it on the
        /// next open; the query itself takes the ids the dialog exposes.
        /// </summary>
        private int filterList;
        private int staff;
        private int transactor;
        private int trnx;
        private int store;
        private int pos;
        private int type;
        private List<int> filterItems;
        private string q;

        //for generating report headers
        private readonly string _title;

        //reports sorting
        private string _path;
        /// <summary>
        /// Passed by ref to Common.OrderGridView so the last sorted column and direction can be
        /// updated and carried between header clicks.
        /// </summary>
        private bool _descending;
        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // No rows exist until a filter has been accepted, so header clicks before then do
            // nothing.
            if (this.Models == null) return;
            this.Models = Common.OrderGridView<Sale>(this.Models, (sender as System.Windows.Controls.GridViewColumnHeader), ref _path, ref _descending);
        }

        public AllSales()
        {
            this.from = DateTime.Now.Date;
            // The default range covers the current day, from its midnight to the next midnight.
            this.to = DateTime.Now.Date.AddDays(1);
            this.filterItems = new List<int>();
            this.q = string.Empty;
            _title = "Sales Report";
            _path = string.Empty;
            this.InitializeComponent();

            //get user who is logged in again to renew cache in case these values changed
            //while user was logged in, then persist to the local user variable.
            App.CurrentUser = ValbeVan.Shared.GetUser(App.CurrentUser.Username);

            /*USER PERMISSION*/
            //user can see profit columns
            _showProfit = App.CurrentUser.HasRole(Roles.SeeOwnProfits);
            // Cost, profit and markup columns are widened only for users with the role; otherwise
            // they keep the width given in the markup.
            if (_showProfit)
            {
                //set columns visibility and widths
                this.colCost.Width = 90;
                this.colProfit.Width = 90;
                this.colMarkup.Width = 90;
            }

        }

        /// <summary>
        /// Underlining list for the grid
        /// </summary>
        protected List<Sale> Models
        {
            get => (this.lst.ItemsSource as List<Sale>);
            set
            {
                // Clearing first makes the control rebind even when the same list instance is
                // assigned again.
                this.lst.ItemsSource = null;
                this.lst.ItemsSource = value;

                //refresh so that item sources arranged according to sorting column if any, and totals are calculated
                System.Windows.Data.CollectionView cv = (System.Windows.Data.CollectionView)System.Windows.Data.CollectionViewSource.GetDefaultView(this.lst.ItemsSource);
                cv.Refresh();

                // Totals are built from the new list, with profit figures included only when
                // _showProfit is set.
                this.txtTotals.Text = Common.GetTotalsText(value, _showProfit);
            }
        }
        
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var filter = new SalesFilter("All Sales Filter");
                filter.SetForSales(from, to, filterList, staff, transactor, trnx, type, store, pos, filterItems, q);
                filter.ShowDialog();
                // A cancelled dialog leaves the fields, rows and title unchanged.
                if (filter.DialogResult.Value)
                {
                    //get filter
                    from = filter.txtFrom.SelectedDate.Value;
                    to = filter.txtTo.SelectedDate.Value;
                    filterList = filter.cmbListModes.SelectedIndex;
                    staff = filter.cmbStaff.SelectedIndex;
                    transactor = filter.cmbTransactor.SelectedIndex; 
                    trnx = filter.cmbTranx.SelectedIndex;
                    store = filter.cmbStore.SelectedIndex;
                    pos = filter.cmbPointOfSale.SelectedIndex;
                    type = filter.cmbType.SelectedIndex;
                    filterItems = filter.FilterItems;
                    q = filter.SearchText;

                    // The fields above only restore the dialog; the query uses the filter's own id
                    // properties and item list.
                    Models = ValbeVan.Repository.Report.GetAllSales(from, to, filter.FilterList, filter.FilterItems, filter.StaffId, filter.TransactorId, filter.PointOfSaleId, filter.StoreId, filter.SalesTranx, filter.TypeId, false).ToList();

                    // The title carries the chosen date range and is reused as the export title
                    // and as the Filter text on each printed row.
                    this.txTitle.Text = Shared.GetReportTitle(_title, from, to);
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
                // The clicked menu item's Uid holds the numeric print mode; Export sends the Sale
                // rows as they are, while other modes map each row to ReportData for the AllSales
                // layout.
                var mode = Convert.ToInt16((sender as System.Windows.Controls.MenuItem).Uid);
                if (mode == (int)PrintMode.Export)
                {
                    //Export to excel
                    Common.ExportToExcel(Models, this.txTitle.Text);
                }
                else
                {
                    Common.Print("AllSales", Models.Select(x => new ReportData
                    {
                        Date = x.EnteredOn,
                        ReceiptNo = x.ReceiptNo,
                        Product = x.Description,
                        Category = x.Category,
                        Manufacturer = x.Manufacturer,
                        Price = x.Price,
                        Quantity = x.Quantity,
                        Gross = x.Gross,
                        Discount = x.Discount,
                        Net = x.Net,
                        TotalCost = x.TotalCost,
                        Profit = x.Profit,
                        MarkUp = x.MarkUp,
                        Filter = this.txTitle.Text,
                    }), (PrintMode)mode, PrintOrientations.Landscape, PrintSize.A4);
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex);
            }
        }

        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // Details open only when a row is selected and Shared.CheckStreak returns false
                // for the configured value; the selected Sale's JournalId picks the journal to
                // show.
                if(this.lst.SelectedIndex >= 0 && !Shared.CheckStreak(App.Config.Streak))
                {
                    //show the journal details of the selected sale.
                    var view = new InvoicesDetails(Repository.Report.GetJournal((this.lst.SelectedItem as Sale).JournalId));
                    view.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }
    }
}
