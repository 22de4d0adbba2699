/*
 * Provides a product-level sales report view, where a filter dialog loads sale rows into a list
 * whose Models setter also rebuilds a totals line. Filter choices are kept in fields between
 * dialog openings. Column-header clicks re-sort the loaded rows, and a menu item prints the rows
 * as report data. Cost and profit figures appear only for users with the ViewProfit role, checked
 * after the current user is reloaded in the constructor.
 */
using ValbeVan.Common;
using ValbeVan.Common.Enums;
using ValbeVan.Entities;
using ValbeVan.Repository;
using ValbeVan.WPF.Reports.Inventory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ValbeVan.WPF.Reports.SalesReport
{
    public partial class ProductSales : UserControl
    {
        readonly bool _showProfit;

        // filter
        DateTime from = DateTime.Now.Date, to = DateTime.Now.Date.AddDays(1);
        /// <summary>
        /// These hold the filter dialog's combo box selected indexes, not record ids, so the dialog
        /// can be reopened with the same choices.
        /// </summary>
        int filterList = 0;
        int staff = 0, transactor = 0, trnx = 0, store = 0, pos = 0, type = 0;
        List<int> filterItems = new List<int>();
        string q = string.Empty;

        /// <summary>
        /// Current sort column and direction, passed by ref so that repeated clicks on the same
        /// header can build on the previous sort.
        /// </summary>
        string _path = string.Empty;
        bool _descending = false;
        protected List<Sale> Models
        {
            get
            {
               // Returns null when no list has been assigned to the ItemsSource.
               return (List<Sale>)lst.ItemsSource;
            }
            set
            {
                // Clearing the source first makes the list rebind even when the same list instance
                // is assigned again after sorting.
                lst.ItemsSource = null;
                lst.ItemsSource = value;
                System.Windows.Data.CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                txtTotals.Text = string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross));
                txtTotals.Text += string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount));
                txtTotals.Text += string.Format("Net: {0:N2}  ", value.Sum(x => x.Net));
                // Cost and profit totals are added only for users who hold the ViewProfit role.
                if (App.CurrentUser.HasRole(Roles.ViewProfit))
                {
                    txtTotals.Text += string.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost));
                    txtTotals.Text += string.Format("Profit: {0:N2}  ", value.Sum(x => x.Profit));
                }
                txtTotals.Text += string.Format("Records: {0:N0}", value.Count);
            }
        }

        void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is sorted until records have been loaded.
            if (Models == null) return;
            Models = Common.OrderGridView<Sale>(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        public ProductSales()
        {
            InitializeComponent();
            // Reloads the user by username so the role checks below use current roles.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);

            // set visibility
            _showProfit = App.CurrentUser.HasRole(Roles.ViewProfit);
            if (_showProfit)
            {
                // Without the role, these columns keep the width given in the layout.
                colCost.Width = 90;
                colProfit.Width = 90;
                colMarkup.Width = 90;
            }
        }

        /// <summary>
        /// Filter records
        /// </summary>
        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // show filter
                SalesFilter filter = new SalesFilter("Product Sales Filter");
                // Passes the saved indexes back so the dialog opens with the previous selections.
                filter.SetForSales(from, to, filterList, staff, transactor, trnx, type, store, pos, filterItems, q);
                filter.ShowDialog();

                if (filter.DialogResult == true)
                {
                    // set values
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

                    // retrieve data
                    Models = Report.GetAllSales(from, to, filter.FilterList, filter.FilterItems, filter.StaffId, filter.TransactorId, filter.PointOfSaleId, filter.StoreId, filter.SalesTranx, (int)SalesReportItemType.Product, false).ToList<Sale>();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// Print report
        /// </summary>
        private void Print(object sender, RoutedEventArgs e)
        {
            try
            {
                // Each sale becomes one report row; every row carries the same date-range text.
                // The print mode is read from the clicked menu item's Uid.
                Common.Print("Sales", Models.Select(x =>
                 new ValbeVan.Entities.ReportData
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
                     Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to)
                 }), (PrintMode)Convert.ToInt16(((MenuItem)sender).Uid), PrintOrientations.Landscape, PrintSize.Medium);
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        /// <summary>
        /// View invoice details
        /// </summary>
        private void ViewDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                // SelectedIndex is -1 when no row is selected, so nothing opens.
                if (lst.SelectedIndex >= 0)
                {
                    // show details window
                    InvoicesDetails p = new InvoicesDetails(Report.GetJournal(((Sale)lst.SelectedItem).JournalId));
                    p.ShowDialog();
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Math.Max keeps the height from going negative, so a 100-pixel control gives a height
            // of 0.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
