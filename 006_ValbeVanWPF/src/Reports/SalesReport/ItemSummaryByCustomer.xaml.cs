/*
 * Shows a per-product sales summary broken down by customer, with a subtotal row after each
 * product's customers. The filter dialog's date range drives a repository query, and the result
 * goes through the Models setter. That setter fills the totals bar from the raw rows, then
 * rebuilds the list through ProcessList so each product is followed by its subtotal. Sorting by a
 * column header strips the subtotal rows and sends the rest back through the same setter. Print
 * and export both read the processed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ValbeVan.Entities;
using ValbeVan.Common.Enums;
using Microsoft.Win32;
using System.Data.OleDb;
using ValbeVan.Data;

namespace ValbeVan.WPF.Reports.SalesReport
{
    public partial class ItemSummaryByCustomer : UserControl
    {
        /// <summary>
        /// The report range starts as today at midnight through tomorrow at midnight, and the
        /// filter dialog opens on the last range used.
        /// </summary>
        private DateTime from;
        private DateTime to;
        private readonly string _title;

        /// <summary>
        /// Current sort column and direction; Common.OrderGridView updates both by reference
        /// between header clicks.
        /// </summary>
        private string _path;
        private bool _descending;

        private void GridViewColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            if (Models == null) return;
            // Subtotal rows are removed before sorting, because the setter rebuilds them through
            // ProcessList; sorting them in would leave stray totals and add a second set.
            Models = Common.OrderGridView(Models?.Where(x => !x.IsTotal).ToList(), (GridViewColumnHeader) sender, ref _path, ref _descending);
        }

        public ItemSummaryByCustomer()
        {
            from = DateTime.Now.Date;
            to = DateTime.Now.Date.AddDays(1);
            _title = "ITEM SUMMARY BY CUSTOMER";
            _path = String.Empty;
            InitializeComponent();

            // The user is reloaded before the role check, so the cost columns reflect the user's
            // current roles.
            App.CurrentUser = Shared.GetUser(App.CurrentUser.Username);

            if (App.CurrentUser.HasRole(Roles.ViewCostPrice))
            {
                // Cost, profit and markup columns get a visible width of 90 only for users with
                // the ViewCostPrice role.
                colCost.Width = 90;
                colProfit.Width = 90;
                colMarkup.Width = 90;
            }
        }

        protected List<ItemSummaryByCustomerItem> Models
        {
            get => (List<ItemSummaryByCustomerItem>) lst.ItemsSource;
            set
            {
                // Totals are summed over the rows passed in, before ProcessList adds subtotal
                // rows, so nothing is counted twice.
                txtTotals.Text =  String.Format("Gross: {0:N2}  ", value.Sum(x=>x.TotalGross));
                txtTotals.Text += String.Format("Discount: {0:N2}  ", value.Sum(x => x.TotalDiscount));
                txtTotals.Text += String.Format("Net: {0:N2}  ", value.Sum(x => x.TotalNet));
                if (App.CurrentUser.HasRole(Roles.ViewCostPrice))
                {
                    txtTotals.Text += String.Format("Cost: {0:N2}  ", value.Sum(x => x.TotalCost));
                    txtTotals.Text += String.Format("Profit: {0:N2}  ", value.Sum(x => x.TotalProfit));
                    // The margin is worked out from the summed net and cost, not averaged across
                    // rows.
                    txtTotals.Text += String.Format("Margin: {0:N2}  ", 
                        Shared.GetPercentProfit(value.Sum(x => x.TotalNet), value.Sum(x => x.TotalCost)));
                }
                // The record count is the number of rows passed in and leaves out the subtotal
                // rows added below.
                txtTotals.Text += $"Records: {value.Count:N0}";

                // Clearing ItemsSource first makes the list rebind even when the new list is the
                // same object.
                lst.ItemsSource = null;
                lst.ItemsSource = ProcessList(value);
                CollectionViewSource.GetDefaultView(lst.ItemsSource).Refresh();
            }
        }

        private void Filter(object sender, RoutedEventArgs e)
        {
            try
            {
                var filter = new DateRangeFilter("Product by Customer Filter");
                filter.txtFrom.SelectedDate = from;
                filter.txtTo.SelectedDate = to;

                filter.ShowDialog();
                if (filter.DialogResult.Value)
                {
                    Cursor = Cursors.Wait;
                    from = filter.txtFrom.SelectedDate.Value;
                    to = filter.txtTo.SelectedDate.Value;
                    Models = ValbeVan.Repository.Report.GetItemSalesByTransactorSummary(from, to);
                    txTitle.Text = Shared.GetReportTitle(_title, from, to);
                }
            }
            catch (Exception exception)
            {
                App.Alert(exception.Message);
            }

            // Resetting the cursor here also covers the case where the query or the dialog threw.
            Cursor = Cursors.Arrow;
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            try {
                // The menu item's Uid holds a numeric PrintMode; the Excel export takes the list
                // directly and skips the report pipeline.
                if (Convert.ToInt16(((MenuItem) sender).Uid) == (int)PrintMode.ExportToExcel)
                {
                    Common.ExportToExcel(Models, txTitle.Text);
                    return;
                }

                Common.Print("ItemSummaryByCustomer", (from x in Models select new ReportData
                    {
                        // DisplayDescription is set only on each group's first row, so the product
                        // name prints once per group.
                        Description = x.DisplayDescription,
                        Customer = x.Transactor,
                        Quantity = x.TotalQuantity,
                        Gross = x.TotalGross,
                        Discount = x.TotalDiscount,
                        Net = x.TotalNet,
                        TotalCost = x.TotalCost,
                        Profit = x.TotalProfit,
                        MarkUp = x.MarkUp,
                        IsTotal = x.IsTotal,
                        Filter = txTitle.Text
                    }).ToList(), (PrintMode) Convert.ToInt16(((MenuItem) sender).Uid), PrintOrientations.Portrait);

            } catch (Exception ex)
            {
                App.Alert(ex);
            }
        }

        public static List<ItemSummaryByCustomerItem> ProcessList(List<ItemSummaryByCustomerItem> list)
        {
            // GroupBy keeps the order in which each description first appears, so products stay in
            // their incoming order and only customers are re-sorted.
            var groups = list.GroupBy(x => x.Description);
            var result = new List<ItemSummaryByCustomerItem>();
            foreach (var group in groups)
            {
                var items = group.OrderBy(x => x.Transactor).ToList();
                // Example: product A sold to customers Y and X gives X (shown as A), Y, then a
                // Total row.
                items.First().DisplayDescription = group.Key;
                // The subtotal row's figures are plain sums of the group; its MarkUp follows from them.
                items.Add(new ItemSummaryByCustomerItem
                {
                    Transactor = "Total", 
                    TotalQuantity = items.Sum(x => x.TotalQuantity),
                    TotalGross = items.Sum(x => x.TotalGross),
                    TotalDiscount = items.Sum(x => x.TotalDiscount),
                    TotalNet = items.Sum(x => x.TotalNet),
                    TotalCost = items.Sum(x => x.TotalCost),
                    TotalProfit = items.Sum(x => x.TotalProfit),
                    IsTotal = true
                });
                result.AddRange(items);
            }

            return result;
        }

        private void this_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The list takes the control's height minus 108 for the header and totals bar, never
            // below zero; a 500-high control gives 392.
            lst.Height = Math.Max(0, ActualHeight - 108);
        }
    }
}
