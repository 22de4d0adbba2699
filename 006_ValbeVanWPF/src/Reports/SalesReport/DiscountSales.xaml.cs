/*
 * Lists discounted sale lines for a date range and the filters chosen in a SalesFilter dialog,
 * with running totals, column sorting, printing and a drill-down into the sale's journal. Nothing
 * loads until a filter is accepted. The fields keep the last accepted filter choices so the dialog
 * reopens with them. Every assignment to Models rebinds the list and rebuilds the totals line.
 * Cost, profit and markup columns and their totals are shown only to users with the
 * ViewReportCostPrice role.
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
using System.Windows.Data;
using System.Windows.Input;
using WPFMediaKit.DirectShow.MediaPlayers;

namespace ValbeVan.WPF.Reports.SalesReport
{
    /// <summary>
    /// Interaction logic for DiscountSales.xaml
    /// </summary>
    public partial class DiscountSales : UserControl
    {
        /// <summary>
        /// Range of the last accepted filter; the constructor sets it to midnight today through
        /// midnight tomorrow.
        /// </summary>
        DateTime from;
        DateTime to;

        /// <summary>
        /// Selected indexes of the filter dialog's combo boxes, kept so SetPresales can restore
        /// them; zero selects each box's first entry.
        /// </summary>
        int filterList = 0, staff = 0, transactor = 0, store = 0, pos = 0;
        List<int> filterItems = new List<int>();
        string q = string.Empty;

        string _path = string.Empty;
        bool _descending = false;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            // The sort path and direction are passed by ref so they persist between header clicks;
            // reassigning Models also recomputes the totals.
            Models = Common.OrderGridView(Models, (GridViewColumnHeader)sender, ref _path, ref _descending);
        }

        public DiscountSales()
        {
            //initialize components
            InitializeComponent();

            //get updated user configuration
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);

            from = DateTime.Now.Date;
            to = DateTime.Now.Date.AddDays(1);

            //check for user rights
            if (App.CurrentUser.HasRole(Roles.ViewReportCostPrice))
            {
                // These three columns are widened to 90 only for users allowed to see cost
                // figures.
                colCost.Width = 90;
                colProfit.Width = 90;
                colMarkup.Width = 90;
            }
        }

        protected List<DiscountSale> Models
        {
            get { return (List<DiscountSale>)lst.ItemsSource; }
            set
            {
                // Clearing ItemsSource first forces a rebind even when the same list instance is
                // assigned again, as after sorting.
                lst.ItemsSource = null;
                lst.ItemsSource = value;

                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();

                // N2 gives two decimals with group separators, so a gross of 1234.5 shows as
                // "Gross: 1,234.50".
                txtTotals.Text = string.Format("Gross: {0:N2}  ", value.Sum(x => x.Gross));
                txtTotals.Text += string.Format("Discount: {0:N2}  ", value.Sum(x => x.Discount));
                txtTotals.Text += string.Format("Net: {0:N2}  ", value.Sum(x => x.Net));
                // Cost and profit totals follow the same role check as the cost columns.
                if (App.CurrentUser.HasRole(Roles.ViewReportCostPrice))
                {
                    txtTotals.Text += string.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost));
                    txtTotals.Text += string.Format("Profit: {0:N2}  ", value.Sum(x => x.Profit));
                }

                txtTotals.Text += string.Format("Records: {0:N0}", value.Count());
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog is preloaded with the previous dates, indexes, items and search text.
                var d = new SalesFilter("All Sales Filter");
                d.SetPresales(from, to, filterList, staff, transactor, store, pos, filterItems, q);
                d.ShowDialog();

                // A cancelled dialog gives false here and the current list stays unchanged.
                if (d.DialogResult.Value)
                {
                    from = d.txtFrom.SelectedDate.Value;
                    to = d.txtTo.SelectedDate.Value;
                    filterList = d.cmbListModes.SelectedIndex;
                    staff = d.cmbStaff.SelectedIndex;
                    transactor = d.cmbTransactor.SelectedIndex;
                    store = d.cmbStore.SelectedIndex;
                    pos = d.cmbPointOfSale.SelectedIndex;
                    filterItems = d.FilterItems;
                    q = d.SearchText;

                    // The query uses the keys and ids the dialog resolves, not the stored indexes;
                    // the staff key comes from the selected list item.
                    Models = Report.GetDiscountSales(from, to, d.FilterList, d.FilterItems, ((ListItem)d.cmbStaff.SelectedItem).Key, d.TransactorId, d.PointOfSaleId, d.StoreId).ToList();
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
                // The print mode is the clicked menu item's Uid converted to a number; the header
                // text shows the current from and to dates.
                Common.Print("DiscountSales", this.Models.Select(x => new ReportData
                {
                    Date = x.EnteredOn,
                    Type = x.Type,
                    ReceiptNo = x.ReceiptNo,
                    Product = x.Description,
                    Category = x.Category,
                    Manufacturer = x.Manufacturer,
                    Price = x.Price,
                    Quantity = x.Quantity,
                    Gross = x.Gross,
                    Discount = x.Discount,
                    TotalSales = x.Net,
                    TotalCost = x.TotalCost,
                    Discounter = x.Discounter,
                    Staff = x.Staff,
                    Profit = x.Profit,
                    MarkUp = x.MarkUp,
                    Filter = string.Format("{0:MMM dd, yyy} to {1:MMM dd, yyy}", from, to)
                }), (PrintMode)Convert.ToInt16((sender as MenuItem).Uid));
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
                    var journal = Report.GetJournal(((DiscountSale)lst.SelectedItem).JournalId);
                    // The details dialog opens only when the journal has at least one item.
                    if (journal.AllItems.Any())
                    {
                        InvoicesDetails d = new InvoicesDetails(journal);
                        d.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                App.Alert(ex.Message);
            }
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list fills the control's height minus 108 pixels for the other controls, never
            // going below zero.
            lst.Height = Math.Max(0, this.ActualHeight - 108);
        }
    }
}
